/*
 * Exception that carries a message plus a read-only Type of EllemexLicenseUIExceptionType, set
 * only through a constructor; the second constructor takes an inner exception instead of a type.
 */
using System;

namespace BackItUp.Infrastructure.EllemexAPIWrapper
{

    #region Ellemex License Helper Classes
    public class EllemexLicenseUIException : Exception
    {
        private EllemexLicenseUIExceptionType type;

        public EllemexLicenseUIExceptionType Type
        {
            get { return type; }
            private set { type = value; }
        }

        public 
        EllemexLicenseUIException(string message, EllemexLicenseUIExceptionType type)
            : base(message)
        {
            this.Type = type;
        }

        public EllemexLicenseUIException(string message, Exception innerException)
            : base(message, innerException)
        {
            this.Type = type;
        }

    }

    #endregion
}
