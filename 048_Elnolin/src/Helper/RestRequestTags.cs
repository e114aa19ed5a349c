/*
 * Gathers the key names for request and response fields as string constants, so every caller
 * spells each field the same way. The class holds only names and does not build or parse any
 * message. Most keys are plain lowercase words, and some are shortened forms that differ from the
 * constant's name.
 */
namespace Elnolin.Helper {
    /// <summary>
    /// Being const, each value is copied into calling code at compile time, so code in other
    /// assemblies sees a changed value only after it is rebuilt.
    /// </summary>
    static class RestRequestTags {
        public const string RestTagResponse = "response";
        public const string RestTagRequest = "request";
        public const string RestTagData = "data";
        public const string RestTagQuota = "quota";
        public const string RestTagUsername = "username";
        public const string RestTagNickname = "nickname";
        public const string RestTagEmail = "email";
        public const string RestTagPassword = "password";
        public const string RestTagPasswordOld = "passwordold";
        public const string RestTagPasswordNew = "passwordnew";
        public const string RestTagLanguage = "lang";
        public const string RestTagForename = "forename";
        public const string RestTagSurname = "surname";
        /// <summary>
        /// The key string differs from the constant's name, so match server fields by the value
        /// "captcha".
        /// </summary>
        public const string RestTagSecurityCode = "captcha";
        public const string RestTagNewsletter = "newsletter";
        public const string RestTagProfileId = "upid";
        public const string RestTagCountry = "country";
        /// <summary>
        /// This key is not the same as RestTagState ("state") further down.
        /// </summary>
        public const string RestTagStateId = "stid";
        public const string RestTagAuthenticated = "authenticated";
        public const string RestTagPermanent = "permanent";
        /// <summary>
        /// This is the only mixed-case key in the class and must keep that exact casing.
        /// </summary>
        public const string RestTagPermanentToken = "permanentToken";

        // ShopLink
        public const string RestTagForward = "forward";

        public const string RestTagStatus = "status";
        public const string RestTagErrors = "errors";
        public const string RestTagError = "error";
        /// <summary>
        /// Has the same value as RestTagActivationCode, so either constant gives the key "code".
        /// </summary>
        public const string RestTagCode = "code";
        public const string RestTagMessage = "message";
        public const string RestTagField = "field";
        public const string RestTagItem = "item";
        public const string RestTagId = "id";
        public const string RestTagTitle = "title";
        public const string RestTagAddress = "address";
        public const string RestTagCity = "city";
        public const string RestTagState = "state";
        public const string RestTagZip = "zip";
        public const string RestTagValue = "value";
        public const string RestTagLabel = "label";
        public const string RestTagToken = "token";

        // Account Activation, Confirm Email & Password Forgotton
        public const string RestTagActivationCode = "code";

        // Set Password
        public const string RestTagNewPassword = "newpw";

        // Update Email Address
        public const string RestTagEmailOption = "emailoption";
        public const string RestTagEmailRenew = "emailrenew";

        // Update Subscription
        public const string RestTagProductVersion = "productversion";
        public const string RestTagProductType = "producttype";
        public const string RestTagProductGroupId = "productgroupid";
        public const string RestTagProductId = "productid";
        public const string RestTagDistributionId = "distributionid";
        public const string RestTagVersion = "version";
        /// <summary>
        /// This key is separate from RestTagLanguage ("lang").
        /// </summary>
        public const string RestTagGuiLanguage = "guilang";
        public const string RestTagOemId = "oemid";
    }
}
