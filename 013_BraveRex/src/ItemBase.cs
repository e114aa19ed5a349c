/*
 * Wraps a filesystem path in a base item with a settable Path; folder and file subclasses add
 * nothing but their type, letting callers tell the two kinds apart.
 */
using System;
using System.IO;
using System.Windows;

namespace BraveRex
{
    public class ItemBase
    {
        public ItemBase(String itemPath)
        {
            Path = itemPath;
        }

        public String Path
        {
            get;
            set;
        }

    }

    public class FolderItem : ItemBase
    {
        public FolderItem(String itemPath)
            : base(itemPath)
        {
        }
    }

    public class FileItem : ItemBase
    {
        public FileItem(String itemPath)
            : base(itemPath)
        {
        }
    }
}
