/*
 * Calls a set of remote contact operations over HTTP through static wrapper methods that share no
 * state and can be called in any order. Each wrapper fills a ServiceQueryParams with its scalar
 * arguments and builds a relative URI of the form "ContactsService/<operation>". It opens a
 * request on the caller's ServiceClient, attaches an XML body or a header where the operation
 * needs one, and sends it with GET or POST, passing along the caller's listener. It then checks
 * the response for success. Finally it either deserializes the XML content into the declared
 * return type, returns the content as a string, or, for void operations, closes the response.
 */
using System;
using System.Linq;

namespace DesktopClientLib.Services
{
    /// <summary>
    /// Every method here is static and takes the ServiceClient first and the
    /// OnReadyStateChangeListener last, so the host, connection and progress reporting all come
    /// from the caller. None of them reads or writes anything inherited from AbstractService. To
    /// add an operation, copy one of these methods and change the path, query keys, HTTP verb, body
    /// type and result type together, because the server matches on all of them.
    /// </summary>
    public class ContactsService : AbstractService
    {
        #region Methods
        /// <summary>
        /// Adds a contact group
        ///  
        /// Parameters:
        /// * `body` - The PSContactGroup to create
        /// </summary>
        public static PSContactGroup addContactGroup(DesktopClientLib.ServiceHttpClient.ServiceClient client, PSContactGroup body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // An empty query object is still created, because OpenRequest takes one even when
            // every input goes in the body, as it does here.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
	        // The path has no leading slash or scheme. With UriKind.Relative, System.Uri throws
	        // UriFormatException if the string is an absolute URI, so a full address pasted here
	        // fails before any request is made.
	        string _path = "ContactsService/addContactGroup";
	                // The request is opened only after the query is filled and the path is known.
	                // Body or headers are attached after this call and before Send.
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The group is serialized as a PSContactGroup under the part name "body".
                        // The generic argument, not the runtime type of the object, fixes the
                        // serialized type.
                        _request.AddRequestBody<PSContactGroup>("body", body);
                        // The listener is handed to Send unchanged and is only used there. Passing
                        // a different listener per call lets callers track each request
                        // separately.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            // The success check comes before the content is touched, so deserialization is only
            // attempted on a response that has passed it.
            _response.EnsureResponseIsSuccessful();
	                        // The returned group is a new object read from the response XML, not
	                        // the body argument. Callers that need the server's view of the group
	                        // must use this return value.
	                        return _response.Content.ReadAsXmlSerializable<PSContactGroup>();
        }
        /// <summary>
        /// Adds contents (IDs from Android) to a mapping, removes base number of Android IDs
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// * `mappingId` - ...
        /// * `body` - ...
        /// </summary>
        public static AddContentResult addContentToMapping(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, long mappingId, ArrayOfGroupIDPair body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // Three query entries are added in this order: account name, account type, then
            // mapping id. For example, accountName "a", accountType "t" and mappingId 5 give three
            // entries, with 5 passed as a long.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
            // The mapping id is added as a long, not a string, so its text form is left to
            // ServiceQueryParams.
            _query.Add("mappingId", mappingId);
	        string _path = "ContactsService/addContentToMapping";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The pairs travel in the body as an ArrayOfGroupIDPair, while the account
                        // and mapping that identify where they go travel in the query.
                        _request.AddRequestBody<ArrayOfGroupIDPair>("body", body);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The response is read as AddContentResult, a different type from the
	                        // body that was sent, so callers receive a result summary rather than
	                        // the pairs themselves.
	                        return _response.Content.ReadAsXmlSerializable<AddContentResult>();
        }
        /// <summary>
        /// Add a raw contact
        ///  
        /// Parameters:
        /// * `body` - The PSRawContact to add
        /// </summary>
        public static PSRawContact addRawContact(DesktopClientLib.ServiceHttpClient.ServiceClient client, PSRawContact body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The query stays empty for the same reason as in addContactGroup: the whole raw
            // contact is in the body.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
	        string _path = "ContactsService/addRawContact";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The single contact is serialized as a PSRawContact under the part name
                        // "body".
                        _request.AddRequestBody<PSRawContact>("body", body);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The returned PSRawContact is read from the response, so any values
	                        // the server fills in appear only in this object and not in the
	                        // argument.
	                        return _response.Content.ReadAsXmlSerializable<PSRawContact>();
        }
        /// <summary>
        /// Add raw contactss
        ///  
        /// Parameters:
        /// * `body` - The collection of PSRawContact to add
        /// </summary>
        public static CollectionOfPSRawContact addRawContacts(DesktopClientLib.ServiceHttpClient.ServiceClient client, CollectionOfPSRawContact body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // This is the collection version of addRawContact: same empty query and verb, but the
            // body type is CollectionOfPSRawContact.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
	        string _path = "ContactsService/addRawContacts";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The whole collection goes in one request body, so one call and one
                        // success check cover every contact in it.
                        _request.AddRequestBody<CollectionOfPSRawContact>("body", body);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is deserialized as a CollectionOfPSRawContact, matching
	                        // the type of the body that was sent.
	                        return _response.Content.ReadAsXmlSerializable<CollectionOfPSRawContact>();
        }
        /// <summary>
        /// Add SyncControls
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// * `body` - the sync-control-items
        /// </summary>
        public static void addSyncControl(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, ArrayOfSyncControlItem body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The account name and type scope the sync-control items, and they go in the query
            // while the items go in the body.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
	        string _path = "ContactsService/addSyncControl";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The items are serialized as an ArrayOfSyncControlItem. updateSyncControl
                        // sends the same body type and query shape to a different path.
                        _request.AddRequestBody<ArrayOfSyncControlItem>("body", body);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                                // There is no result to read, so once the check passes the
	                                // response is closed here instead of being deserialized.
	                                _response.Close();
        }
        /// <summary>
        /// Clear all Raw-Contacts (include soft-deleted ones) of a specific account
        ///  
        /// Parameters:
        /// * `accountName` - Name of the account (username or email-address)
        /// * `accountType` - Account type (e.g. m2048 or com.android.etc
        /// </summary>
        public static void clearAllRawContacts(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // Only the account name and type are sent, so the account is identified entirely by
            // these two query values.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
	        string _path = "ContactsService/clearAllRawContacts";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The request is sent as GET with no body, even though the operation
                        // changes server data, so the verb must match what the server expects for
                        // this path.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                                // Like the other void methods, the response is closed right
	                                // after the success check.
	                                _response.Close();
        }
        /// <summary>
        /// Add or update a new mapping for the mobile-device
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// * `mappingName` - The Name of the mapping
        /// </summary>
        public static NewMappingId createMapping(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, string mappingName, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // All three inputs, including the new mapping's name, go in the query. No body is
            // attached.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
            _query.Add("mappingName", mappingName);
	        string _path = "ContactsService/createMapping";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // A POST with an empty body. The server reads everything it needs from the
                        // query built above.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is read as NewMappingId. getMapping and removeMapping take
	                        // a long mappingId, so a caller passes the id read from this reply to
	                        // them.
	                        return _response.Content.ReadAsXmlSerializable<NewMappingId>();
        }
        /// <summary>
        /// Sends a GET with no parameters to the debugControlTablenames path and returns the
        /// response body as text.
        /// </summary>
        public static string debugControlTablenames(DesktopClientLib.ServiceHttpClient.ServiceClient client, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
	        string _path = "ContactsService/debugControlTablenames";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // ReadAsString is used instead of XML deserialization, so the caller
	                        // receives the content as the server wrote it, with no parsing.
	                        return _response.Content.ReadAsString();
        }
        /// <summary>
        /// Parameters:
        /// * `tablename` - ...
        /// </summary>
        public static string debugTable(DesktopClientLib.ServiceHttpClient.ServiceClient client, string tablename, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The table name is placed in the query exactly as given. debugTable does no checks of
            // its own on it.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("tablename", tablename);
	        string _path = "ContactsService/debugTable";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // Like debugControlTablenames, the result is raw text from the
	                        // response rather than a typed object.
	                        return _response.Content.ReadAsString();
        }
        /// <summary>
        /// Deletes synccontrol-entries
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// * `body` - the array of sync-control-IDs to delete
        /// </summary>
        public static void deleteSyncControl(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, ArrayOfControlID body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The account name and type go in the query, and the ids to delete go in the body, the
            // same split as addSyncControl.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
	        string _path = "ContactsService/deleteSyncControl";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The ids are serialized as an ArrayOfControlID under "body". This is a
                        // different type from the ArrayOfSyncControlItem used when adding or
                        // updating.
                        _request.AddRequestBody<ArrayOfControlID>("body", body);
                        // Deletion is sent as POST with a body, not with a DELETE verb.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                                // Nothing is returned, so the response is closed after the
	                                // check.
	                                _response.Close();
        }
        /// <summary>
        /// Get a collection of all account-names and -types from current synced-contacts
        ///  
        /// </summary>
        public static CollectionOfPSContactsAccountInfo getAllAccounts(DesktopClientLib.ServiceHttpClient.ServiceClient client, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // No query entries are added, so this call is not limited to a given account. It
            // returns whatever the server lists for the client's connection.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
	        string _path = "ContactsService/getAllAccounts";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is a CollectionOfPSContactsAccountInfo. Its account names
	                        // and types can be passed as the accountName and accountType arguments
	                        // of the other methods.
	                        return _response.Content.ReadAsXmlSerializable<CollectionOfPSContactsAccountInfo>();
        }
        /// <summary>
        /// Returns a list of all contactgroup-IDs
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// </summary>
        public static CollectionOfMyIDLong getAllContactGroupIDs(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // Account name and type scope the group ids returned.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
	        string _path = "ContactsService/getAllContactGroupIDs";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The ids come back as a CollectionOfMyIDLong, the same type
	                        // getAllMapping returns, so the result type alone does not show which
	                        // kind of id it holds.
	                        return _response.Content.ReadAsXmlSerializable<CollectionOfMyIDLong>();
        }
        /// <summary>
        /// Returns a list of all mappings
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// </summary>
        public static CollectionOfMyIDLong getAllMapping(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The query shape matches getAllContactGroupIDs exactly. Only the path differs.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
	        string _path = "ContactsService/getAllMapping";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is a CollectionOfMyIDLong of mapping ids. Each can be
	                        // passed as mappingId to getMapping, removeMapping or
	                        // removeMappingContents.
	                        return _response.Content.ReadAsXmlSerializable<CollectionOfMyIDLong>();
        }
        /// <summary>
        /// Returns a specific contact group
        ///  
        /// Parameters:
        /// * `groupId` - ContactGroup Id
        /// </summary>
        public static PSContactGroup getContactGroup(DesktopClientLib.ServiceHttpClient.ServiceClient client, long groupId, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // This takes only a group id, with no account name or type, unlike the mapping
            // methods.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("groupId", groupId);
	        string _path = "ContactsService/getContactGroup";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The group is returned as a PSContactGroup, the same type
	                        // addContactGroup sends and updateContactGroup posts.
	                        return _response.Content.ReadAsXmlSerializable<PSContactGroup>();
        }
        /// <summary>
        /// Returns a specific mapping (by Id)
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// * `mappingId` - ...
        /// </summary>
        public static GroupInfo getMapping(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, long mappingId, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The same three query entries as addContentToMapping, removeMapping and
            // removeMappingContents. Only the path and verb tell these apart.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
            _query.Add("mappingId", mappingId);
	        string _path = "ContactsService/getMapping";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // A read-only GET. The removal methods use the same query with POST.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The mapping is deserialized as GroupInfo, not as a type named after
	                        // mappings.
	                        return _response.Content.ReadAsXmlSerializable<GroupInfo>();
        }
        /// <summary>
        /// Get meta-data of all RawContacts for a specific account
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// </summary>
        public static CollectionOfPSRawContactMetaData getMetaDataOfRawContacts(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // Account name and type select whose raw-contact metadata is returned.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
	        string _path = "ContactsService/getMetaDataOfRawContacts";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is a CollectionOfPSRawContactMetaData, the same type
	                        // getRawContactMetaDatasInGroup returns.
	                        return _response.Content.ReadAsXmlSerializable<CollectionOfPSRawContactMetaData>();
        }
        /// <summary>
        /// Returns a specific raw-contact
        ///  
        /// Parameters:
        /// * `contactId` - ...
        /// * `bIncludingMetadata` - If true. the MetaData will be added to the result
        /// </summary>
        public static PSRawContact getRawContact(DesktopClientLib.ServiceHttpClient.ServiceClient client, long contactId, bool bIncludingMetadata, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The contact id and the metadata flag both go in the query. No body is sent for this
            // lookup.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("contactId", contactId);
            // The boolean is added as a bool, so how true and false are written into the URI is
            // decided by ServiceQueryParams.
            _query.Add("bIncludingMetadata", bIncludingMetadata);
	        string _path = "ContactsService/getRawContact";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The result is a single PSRawContact, the same type that
	                        // addRawContact and updateRawContact send.
	                        return _response.Content.ReadAsXmlSerializable<PSRawContact>();
        }
        /// <summary>
        /// Returns a collection of `PSRawContactMetaData` of raw-contact in the group with the given ID.
        ///  
        /// Parameters:
        /// * `groupId` - ...
        /// </summary>
        public static CollectionOfPSRawContactMetaData getRawContactMetaDatasInGroup(DesktopClientLib.ServiceHttpClient.ServiceClient client, long groupId, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // Only the group id is sent. There is no metadata flag here, unlike
            // getRawContactsInGroup.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("groupId", groupId);
	        string _path = "ContactsService/getRawContactMetaDatasInGroup";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // This returns only metadata for the group's raw contacts, not the
	                        // contacts, as a CollectionOfPSRawContactMetaData.
	                        return _response.Content.ReadAsXmlSerializable<CollectionOfPSRawContactMetaData>();
        }
        /// <summary>
        /// Returns raw-contacts by specific contact-group
        ///  
        /// Parameters:
        /// * `groupId` - ...
        /// * `bIncludingMetadata` - If true. the MetaData will be added to the result
        /// </summary>
        public static CollectionOfPSRawContact getRawContactsInGroup(DesktopClientLib.ServiceHttpClient.ServiceClient client, long groupId, bool bIncludingMetadata, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The group id and the metadata flag are added in that order, the same pair of
            // parameters getRawContact uses with a contact id.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("groupId", groupId);
            _query.Add("bIncludingMetadata", bIncludingMetadata);
	        string _path = "ContactsService/getRawContactsInGroup";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The contacts come back as a CollectionOfPSRawContact, which is also
	                        // the body type of addRawContacts and updateRawContacts.
	                        return _response.Content.ReadAsXmlSerializable<CollectionOfPSRawContact>();
        }
        /// <summary>
        /// Get the AccountType for Contacts-Sync
        ///  
        /// </summary>
        public static syncAccountType getSyncAccountType(DesktopClientLib.ServiceHttpClient.ServiceClient client, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // No inputs are sent. The result depends only on the server and the client's
            // connection.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
	        string _path = "ContactsService/getSyncAccountType";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is deserialized as syncAccountType.
	                        return _response.Content.ReadAsXmlSerializable<syncAccountType>();
        }
        /// <summary>
        /// Returns all SyncControl-Entries of the specific account and accountType
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// </summary>
        public static CollectionOfSyncControlItem getSyncControl(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // Account name and type select which sync-control entries are returned.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
	        string _path = "ContactsService/getSyncControl";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // Entries come back as a CollectionOfSyncControlItem, while
	                        // addSyncControl and updateSyncControl send an ArrayOfSyncControlItem.
	                        return _response.Content.ReadAsXmlSerializable<CollectionOfSyncControlItem>();
        }
        /// <summary>
        /// Prepare the addressbook for syncing from a mobile device
        ///  
        /// Parameters:
        /// * `accountName` - Name of the account (username or email-address)
        /// * `accountType` - Account type (e.g. m2048 or com.android.etc
        /// * `clearContacts` - If true, all raw-contacts are deleted that don't have a sync-control entry.
        /// </summary>
        public static preparationResult prepareForSyncing(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, bool clearContacts, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // All three inputs go in the query. clearContacts is a bool, so true or false is
            // passed through ServiceQueryParams like the other flags.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
            _query.Add("clearContacts", clearContacts);
	        string _path = "ContactsService/prepareForSyncing";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // A POST with no body. The server reads its instructions only from the
                        // query.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The outcome is read as preparationResult.
	                        return _response.Content.ReadAsXmlSerializable<preparationResult>();
        }
        /// <summary>
        /// Marks given contactgroup gone
        ///  
        /// Parameters:
        /// * `ContactGroupID` - contact-group Id
        /// </summary>
        public static lastVersionOfContactGroup removeContactGroup(DesktopClientLib.ServiceHttpClient.ServiceClient client, long ContactGroupID, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The query key is "ContactGroupID", capitalized differently from the "groupId" key
            // used by getContactGroup. The key must stay exactly as written to match the server.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("ContactGroupID", ContactGroupID);
	        string _path = "ContactsService/removeContactGroup";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // Sent as POST with no body. The id alone identifies the group.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is deserialized as lastVersionOfContactGroup rather than
	                        // as a PSContactGroup.
	                        return _response.Content.ReadAsXmlSerializable<lastVersionOfContactGroup>();
        }
        /// <summary>
        /// Removes a mapping
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// * `mappingId` - ...
        /// </summary>
        public static RemoveMappingResult removeMapping(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, long mappingId, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The same three query entries as getMapping. Changing one of these methods' keys
            // without the others would make the group inconsistent.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
            _query.Add("mappingId", mappingId);
	        string _path = "ContactsService/removeMapping";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // A POST with an empty body. Only the path separates this from
                        // removeMappingContents.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The result is read as RemoveMappingResult.
	                        return _response.Content.ReadAsXmlSerializable<RemoveMappingResult>();
        }
        /// <summary>
        /// Removes all contents off a mapping
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// * `mappingId` - ...
        /// </summary>
        public static RemoveContentResult removeMappingContents(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, long mappingId, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The query matches removeMapping. This path removes the mapping's contents rather
            // than the mapping.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
            _query.Add("mappingId", mappingId);
	        string _path = "ContactsService/removeMappingContents";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // Also a POST without a body.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The result is read as RemoveContentResult, a type different from the
	                        // one removeMapping returns.
	                        return _response.Content.ReadAsXmlSerializable<RemoveContentResult>();
        }
        /// <summary>
        /// Deletes a rawcontact
        ///  
        /// Parameters:
        /// * `rawContactId` - Rawcontact Id
        /// </summary>
        public static removeRawContactRetval removeRawContact(DesktopClientLib.ServiceHttpClient.ServiceClient client, long rawContactId, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // A single raw contact is identified by id in the query. removeRawContacts sends many
            // ids in a body instead.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("rawContactId", rawContactId);
	        string _path = "ContactsService/removeRawContact";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // Sent as POST with no body.
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is deserialized as removeRawContactRetval.
	                        return _response.Content.ReadAsXmlSerializable<removeRawContactRetval>();
        }
        /// <summary>
        /// Deletes a collection of rawcontacts
        ///  
        /// Parameters:
        /// * `body` - RawContact-Id which determines which rawcontact to delete
        /// </summary>
        public static countOfDeletedRawContacts removeRawContacts(DesktopClientLib.ServiceHttpClient.ServiceClient client, ArrayOflong body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The query stays empty because all ids travel in the body.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
	        string _path = "ContactsService/removeRawContacts";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The ids are serialized as an ArrayOflong under "body", so one request
                        // covers every id in the array.
                        _request.AddRequestBody<ArrayOflong>("body", body);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is read as countOfDeletedRawContacts. Its type differs
	                        // from the per-contact result of removeRawContact.
	                        return _response.Content.ReadAsXmlSerializable<countOfDeletedRawContacts>();
        }
        /// <summary>
        /// Update a contact group
        ///  
        /// Parameters:
        /// * `body` - The PSContactGroup to add
        /// </summary>
        public static string updateContactGroup(DesktopClientLib.ServiceHttpClient.ServiceClient client, PSContactGroup body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The query stays empty, and the group is sent whole in the body, as in
            // addContactGroup.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
	        string _path = "ContactsService/updateContactGroup";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The same PSContactGroup body type as addContactGroup, posted to the
                        // update path.
                        _request.AddRequestBody<PSContactGroup>("body", body);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // Unlike addContactGroup, the reply is returned as plain text through
	                        // ReadAsString, not deserialized into a PSContactGroup.
	                        return _response.Content.ReadAsString();
        }
        /// <summary>
        /// Update a raw contact
        ///  
        /// Parameters:
        /// * `fullUpdate` - Wether to update rawcontact initial or not
        /// * `body` - The PSRawContact to update
        /// </summary>
        public static lastVersionOfContact updateRawContact(DesktopClientLib.ServiceHttpClient.ServiceClient client, bool fullUpdate, PSRawContact body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The fullUpdate flag goes in the query while the contact goes in the body, so both
            // parts are needed for a single update.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("fullUpdate", fullUpdate);
	        string _path = "ContactsService/updateRawContact";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The contact is serialized as a PSRawContact under "body".
                        _request.AddRequestBody<PSRawContact>("body", body);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is deserialized as lastVersionOfContact, not as the
	                        // updated PSRawContact.
	                        return _response.Content.ReadAsXmlSerializable<lastVersionOfContact>();
        }
        /// <summary>
        /// Update rawcontacts
        ///  
        /// Parameters:
        /// * `fullUpdate` - Wether to update rawcontact initial or not
        /// * `body` - The PSRawContacts to update
        /// </summary>
        public static ArrayOfString updateRawContacts(DesktopClientLib.ServiceHttpClient.ServiceClient client, bool fullUpdate, CollectionOfPSRawContact body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // Same split as updateRawContact: the flag goes in the query and applies to the whole
            // collection in the body.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("fullUpdate", fullUpdate);
	        string _path = "ContactsService/updateRawContacts";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // All contacts are sent in one CollectionOfPSRawContact body.
                        _request.AddRequestBody<CollectionOfPSRawContact>("body", body);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The reply is read as an ArrayOfString rather than one result per
	                        // contact object.
	                        return _response.Content.ReadAsXmlSerializable<ArrayOfString>();
        }
        /// <summary>
        /// Updates SyncControls
        ///  
        /// Parameters:
        /// * `accountName` - ...
        /// * `accountType` - ...
        /// * `body` - the sync-control-items
        /// </summary>
        public static void updateSyncControl(DesktopClientLib.ServiceHttpClient.ServiceClient client, string accountName, string accountType, ArrayOfSyncControlItem body, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // The account name and type go in the query, in the same order as addSyncControl.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
            _query.Add("accountName", accountName);
            _query.Add("accountType", accountType);
	        string _path = "ContactsService/updateSyncControl";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The same ArrayOfSyncControlItem body type as addSyncControl. Only the
                        // path differs between the two.
                        _request.AddRequestBody<ArrayOfSyncControlItem>("body", body);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("POST", listener);
            _response.EnsureResponseIsSuccessful();
	                                // Nothing is returned, so the response is closed after the
	                                // success check, as in the other void methods.
	                                _response.Close();
        }
        /// <summary>
        /// The WADL for this service
        ///  
        /// Parameters:
        /// * `host` - host value
        /// </summary>
        public static string service_wadl(DesktopClientLib.ServiceHttpClient.ServiceClient client, string host, DesktopClientLib.ServiceHttpClient.OnReadyStateChangeListener listener)
        {
            // No query entries are added. The only input is the host value, which goes in a
            // header.
            DesktopClientLib.ServiceHttpClient.ServiceQueryParams _query = new DesktopClientLib.ServiceHttpClient.ServiceQueryParams();
	        // The path uses "service.wadl" with a dot, even though the method name uses an
	        // underscore, so the path string and the method name are not interchangeable.
	        string _path = "ContactsService/service.wadl";
	                DesktopClientLib.ServiceHttpClient.ServiceRequest _request = client.OpenRequest(new System.Uri(_path, System.UriKind.Relative), _query);
                        // The host argument is sent as a request header named "host" rather than
                        // in the query, and it is added before Send so that it goes out with the
                        // request.
                        _request.AddRequestHeader("host", host);
                        DesktopClientLib.ServiceHttpClient.ServiceResponse _response = _request.Send("GET", listener);
            _response.EnsureResponseIsSuccessful();
	                        // The WADL is returned as a raw string through ReadAsString and is not
	                        // parsed here.
	                        return _response.Content.ReadAsString();
        }
        #endregion Methods
    }
}
