/*
 * Models named face rectangles and a name-keyed collection of them for COM clients. A Face keeps a
 * name with left, top, width and height and never changes after construction. Faces wraps a list
 * of IFace: AddFace refuses a name already present, RemoveFace works by name, and GetFaces hands
 * out a plain enumerator over the live list. MetadataManager.GetFaces fills a Faces row by row
 * from query results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace SharedMetadata
{
    [Guid("53C5F2EA-A250-4493-B0AB-36B1018307B8")]
    [ComVisible(true)]
    public interface IFace
    {
        String Name { get; }

        Int32 Left { get; }

        Int32 Top { get; }
    }

    /// <summary>
    /// Width and Height are public on the class only, so a COM client holding an IFace sees the
    /// name and top-left corner but not the size.
    /// </summary>
    [Guid("E1EB6199-0D94-4A07-88DF-BFC059C3D5C8")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Face : IFace
    {
        private String name;
        private Int32 left;
        private Int32 top;
        private Int32 width;
        private Int32 height;

        public Face(String name, Int32 left, Int32 top, Int32 width, Int32 height)
        {
            this.name = name;
            this.left = left;
            this.top = top;
            this.width = width;
            this.height = height;
        }

        public string Name { get => this.name; }

        public Int32 Left { get => this.left; }

        public Int32 Top { get => this.top; }

        public Int32 Width { get => this.width; }

        public Int32 Height { get => this.height; }
    }

    [Guid("0CFDCD0D-2A61-4C47-8EB9-B4CC0F0EBE16")]
    [ComVisible(true)]
    public interface IFaces
    {
        IEnumerator GetFaces();

        Boolean AddFace(string name, int left, int top, int width, int height);

        Boolean RemoveFace(string name);
    }

    [Guid("283F8950-5850-4B1F-AEE4-20F885D638A0")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Faces : IFaces
    {
        private IList<IFace> faces;

        /// <summary>
        /// The params array is copied into a new list, and faces passed here are not checked for
        /// duplicate names; calling Faces() starts with an empty list.
        /// </summary>
        public Faces(params IFace[] faces)
        {
            this.faces = new List<IFace>(faces);
        }

        public IEnumerator GetFaces()
        {
            return this.faces.GetEnumerator();
        }

        public Boolean AddFace(String name, Int32 left, Int32 top, Int32 width, Int32 height)
        {
            // Names compare with ordinal, case-sensitive string equality, so "Ann" and "ann" can
            // both be added.
            if (this.faces.Any(f => f.Name == name))
            {
                return false;
            }
            this.faces.Add(new Face(name, left, top, width, height));
            return true;
        }

        public Boolean RemoveFace(String name)
        {
            IFace face = this.faces.FirstOrDefault(f => f.Name == name);
            if (face == null)
            {
                return false;
            }
            this.faces.Remove(face);
            return true;
        }
    }
}
