/*
 * Validates a name held in Content. When checkingEmpty is false, empty content passes. Otherwise
 * the base check runs first, and only if it reports no error does any numeric character make the
 * name wrong-format. Validate returns HasError, so true means invalid.
 */
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.Helper
{
    public class NameValidationString : LengthValidatorString
    {
        public NameValidationString(string emptyValue, string wrongFormat) : base(1, 0, emptyValue, wrongFormat)
        {
        }

        public override bool Validate(bool checkingEmpty)
        {
            // ignore empty names for new objects
            // =================================
            if (!checkingEmpty && string.IsNullOrEmpty(Content))
            {
                HasError = false;
                return HasError;
            }
            // =================================

            // do nothing if empty is wrong
            // or ignore the empty name
            if(!base.Validate(checkingEmpty))
            {
                // name "123" is not allowed
                // ======================================================
                string name = Content;
                // Scans each character. The first one that char.IsNumber accepts, such as the '1'
                // in "Ann1", sets the error, and the scan stops there because one digit is enough.
                for(int i=0; i<name.Length; i++)
                {
                    if(char.IsNumber(name[i]))
                    {
                        HasError = true;
                        ErrorString = WrongFormat;
                        break;
                    }
                }
                // ======================================================
            }

            return HasError;
        }
    }
}
