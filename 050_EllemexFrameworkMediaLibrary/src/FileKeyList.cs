/*
 * Pairs a file with an array of its primary keys; TagNames and tagKeysIt are not set by the
 * constructor and stay null until assigned.
 */
using System.Collections.Generic;



namespace Ellemex.Framework.MediaLibrary
{
    internal class FileKeyList
    {
        public FileKeyList(File file, int[] keyList)
        {
            this.File = file;
            this.PrimaryKeys = keyList;
        }

        public File File { get; set; }

        public int[] PrimaryKeys { get; set; }

        public List<string> TagNames { get; set; }

        public System.Collections.IEnumerator tagKeysIt { get; set; }
    }
}
