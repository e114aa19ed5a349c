/*
 * An exception for license user-interface failures that carries an EllemexLicenseUIExceptionType,
 * so callers can branch on the kind of failure; the second constructor instead wraps an inner
 * exception.
 */
using System;
using BackItUp.Infrastructure.EllemexAPIWrapper;

namespace NorveBex.EllemexLicenseWrapper
{
    public class EllemexLicenseUIException : Exception
    {
        EllemexLicenseUIExceptionType type;
        public EllemexLicenseUIExceptionType Type { get { return type; } private set { type = value; } }

        public EllemexLicenseUIException(string message, EllemexLicenseUIExceptionType type) : base(message)
        {
            this.Type = type;
        }

        public EllemexLicenseUIException(string message, Exception innerException)
            : base(message, innerException)
        {
            this.Type = type;
        }
    }
}
