/*
 * Holds a list of tag strings for one file, optionally with the file's name, size and modification
 * text that identify its record in the metadata store. GetTags enumerates the live list, AddTag
 * refuses a tag that is already present, and RemoveTag reports whether the tag was there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SharedMetadata
{
    [Guid("85216BF0-AF64-4755-A96C-666F1E3DA965")]
    [ComVisible(true)]
    public interface ITag
    {
        IEnumerator GetTags();

        Boolean AddTag(String tag);

        Boolean RemoveTag(String tag);
    }

    [Guid("6DAB49FC-B662-433A-A8A9-63255991001C")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Tag : ITag, ITag2
    {
        private IList<String> tags;
        private String name;
        private String size;
        private String modification;

        public Tag(params String[] tags)
        {
            // A null array becomes an empty list, and duplicates in the initial array are kept
            // because only AddTag checks for them.
            this.tags = new List<String>(tags ?? new String[0]);
        }

        public Tag(String name, String size, String modification, params String[] tags)
        {
            this.name = name;
            this.size = size;
            this.modification = modification;
            this.tags = new List<String>(tags ?? new String[0]);
        }

        public IEnumerator GetTags()
        {
            return this.tags.GetEnumerator();
        }

        public Boolean AddTag(String tag)
        {
            if (this.tags.Contains(tag))
            {
                return false;
            }
            this.tags.Add(tag);
            return true;
        }

        public Boolean RemoveTag(String tag)
        {
            if (!this.tags.Contains(tag))
            {
                return false;
            }
            // Remove deletes only the first match, so a duplicate passed to the constructor leaves
            // one copy behind.
            this.tags.Remove(tag);
            return true;
        }

        public String Name { get => this.name; }
        public String Size { get => this.size; }
        public String Modification { get => this.modification; }
    }
}
