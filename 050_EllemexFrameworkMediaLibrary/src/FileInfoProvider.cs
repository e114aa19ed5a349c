/*
 * A metadata provider for one URI that adds nothing to the basic provider it extends.
 */
namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Framework.SmmBasics;

    internal class FileInfoProvider : BasicMetadataProvider
    {
        public FileInfoProvider(Uri uri) : base(uri)
        {
           
        }
    }
}
