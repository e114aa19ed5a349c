/*
 * Describes one photo as an IPhotoNode, so it can sit in an album's children next to albums. It
 * holds file names, web and thumbnail URLs, pixel size, rotation permission, date taken and any
 * number of AutoCrop entries. The crop list is private: AutoCrops returns a copy and its setter
 * replaces the whole list, while AddAutoCrop and AddAutoCropRange append to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belnomex.Modules.Flash.ExternalInterface.Model
{
    public class Photo : IPhotoNode
    {
        public const string ExternalPrefix = "{external}";

        private string _filename;
        private string _originalFilename;
        private string _urlWeb;
        private string _urlThumb;
        private int _width;
        private int _height;
        /// <summary>
        /// Defaults to true, so rotation is allowed unless a caller turns it off.
        /// </summary>
        private bool _allowRotation = true;
        /// <summary>
        /// If never set, DateTaken holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime _dateTaken;
        private List<AutoCrop> _autoCrops = new List<AutoCrop>();

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        public string OriginalFilename
        {
            get { return _originalFilename; }
            set { _originalFilename = value; }
        }

        public string UrlWeb
        {
            get { return _urlWeb; }
            set { _urlWeb = value; }
        }

        public string UrlThumb
        {
            get { return _urlThumb; }
            set { _urlThumb = value; }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public bool AllowRotation
        {
            get { return _allowRotation; }
            set { _allowRotation = value; }
        }

        public DateTime DateTaken
        {
            get { return _dateTaken; }
            set { _dateTaken = value; }
        }

        public AutoCrop[] AutoCrops
        {
            get { return _autoCrops.ToArray(); }
            // A null array makes the List constructor throw ArgumentNullException.
            set { _autoCrops = new List<AutoCrop>(value); }
        }

        public void AddAutoCrop(AutoCrop autoCrop)
        {
            _autoCrops.Add(autoCrop);
        }

        public void AddAutoCropRange(IEnumerable<AutoCrop> autoCrops)
        {
            // The sequence is enumerated once and appended in order; a null argument throws
            // ArgumentNullException.
            _autoCrops.AddRange(autoCrops);
        }
    }
}
