/*
 * Exposes the face plugin's user-visible texts as read-only static properties, each backed by one
 * resource key. Every getter calls StringLoader.LoadString with a literal key that matches the
 * property's name, and it does so on every read. This class keeps no copy, so callers get whatever
 * the loader returns at that moment. The class is internal, so only its own assembly reads these
 * texts. Renaming a property leaves its key untouched, while editing the literal changes which
 * resource is looked up.
 */
using Elnolin.Sdk.Resources;

namespace Elnolin.Plugins.FaceRecognition.Resources
{
    internal static class Strings
    {
        /// <summary>
        /// Each key is a plain string literal, so the compiler never checks it against the resource
        /// table. A mismatch between key and resource shows up only when the getter runs.
        /// </summary>
        public static string IDS_PLUGIN_FACES_ADDTO_GROUP
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_ADDTO_GROUP");
            }
        }

        public static string IDS_PLUGIN_FACES_ADDTO_GROUP_MANY
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_ADDTO_GROUP_MANY");
            }
        }

        public static string IDS_PLUGIN_FACES_ADD_ONE_PERSON
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_ADD_ONE_PERSON");
            }
        }

        public static string IDS_PLUGIN_FACES_CREATEGROUP
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_CREATEGROUP");
            }
        }

        /// <summary>
        /// GenerateGroupName puts this text and a space before a counter that starts at 1.
        /// CreateFaceGroup selects existing group names with StartsWith on the same text. For
        /// example, if D is this text and D 1 and D 2 already exist, the loop tries D 1, then D 2,
        /// and returns D 3.
        /// </summary>
        public static string IDS_PLUGIN_FACES_CREATEGROUP_DEFAULTNAME
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_CREATEGROUP_DEFAULTNAME");
            }
        }

        /// <summary>
        /// CreateFaceGroup shows this in a message box when the name typed in the dialog equals an
        /// existing group's name. It then opens the dialog again with a freshly generated default
        /// name instead of creating the group.
        /// </summary>
        public static string IDS_PLUGIN_FACES_CREATEGROUP_EXIST
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_CREATEGROUP_EXIST");
            }
        }

        public static string IDS_PLUGIN_FACES_DELETE_GROUP
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_DELETE_GROUP");
            }
        }

        public static string IDS_PLUGIN_FACES_DELETE_GROUP_QUESTION
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_DELETE_GROUP_QUESTION");
            }
        }

        public static string IDS_PLUGIN_FACES_DELETE_PERSON
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_DELETE_PERSON");
            }
        }

        public static string IDS_PLUGIN_FACES_DELETE_PERSONS
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_DELETE_PERSONS");
            }
        }

        public static string IDS_PLUGIN_FACES_FACES
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_FACES");
            }
        }

        public static string IDS_PLUGIN_FACES_NOTPERSONFACE
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_NOTPERSONFACE");
            }
        }

        public static string IDS_PLUGIN_FACES_ONE_PERSON
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_ONE_PERSON");
            }
        }

        public static string IDS_PLUGIN_FACES_PERSONS_ADD_COUNT
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_PERSONS_ADD_COUNT");
            }
        }

        public static string IDS_PLUGIN_FACES_PERSONS_COUNT
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_PERSONS_COUNT");
            }
        }

        public static string IDS_PLUGIN_FACES_REMOVE_PERSON
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_REMOVE_PERSON");
            }
        }

        public static string IDS_PLUGIN_FACES_REMOVE_PERSON_QUESTION
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_REMOVE_PERSON_QUESTION");
            }
        }

        // The captions of the face view's and the Faces category's commands: the keys that MediaBrowser's face
        // view (faces only, full photo), the hub (name person, demo view) and the duplicate finder (cancel
        // detecting) name; the rest are this table's.
        public static string IDS_FACES_ONLY_TOOLTIP
        {
            get
            {
                return StringLoader.LoadString("IDS_FACES_ONLY_TOOLTIP");
            }
        }

        public static string IDS_FULLFOTO_TOOLTIP
        {
            get
            {
                return StringLoader.LoadString("IDS_FULLFOTO_TOOLTIP");
            }
        }

        public static string IDS_FACE_NAME_PERSON
        {
            get
            {
                return StringLoader.LoadString("IDS_FACE_NAME_PERSON");
            }
        }

        public static string IDS_DEMO_VIEW
        {
            get
            {
                return StringLoader.LoadString("IDS_DEMO_VIEW");
            }
        }

        public static string IDS_CANCEL_DETECT
        {
            get
            {
                return StringLoader.LoadString("IDS_CANCEL_DETECT");
            }
        }

        public static string IDS_PLUGIN_FACES_CHANGE_PERSON_PHOTO
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_CHANGE_PERSON_PHOTO");
            }
        }

        public static string IDS_PLUGIN_FACES_CONFIRM
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_CONFIRM");
            }
        }

        public static string IDS_PLUGIN_FACES_CONFIRM_ALL
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_CONFIRM_ALL");
            }
        }

        public static string IDS_PLUGIN_FACES_ENABLE_DETECTION
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_ENABLE_DETECTION");
            }
        }

        public static string IDS_PLUGIN_FACES_LICENSE_SETUP
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_LICENSE_SETUP");
            }
        }
    }
}
