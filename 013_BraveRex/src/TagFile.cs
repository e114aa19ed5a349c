/*
 * Holds one image file shown in the tag tree, together with its detection results. It keeps up to
 * three scene tags as a tuple, an optional face name, and a list of text results. Assigning the
 * face or text info rebuilds the matching Tag list, with every tag pre-selected. FileTags and
 * SceneTags build fresh lists on each read. MetadataTags and AnyMetadataTags reopen the file on
 * every read to read JPEG keywords. Changes are pushed to bindings only through the MetadataTags
 * setter and ReportThumbnailChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Media;
using ExifLibrary;
using AITagMetadata;

namespace BraveRex
{
    /// <summary>
    /// TreeView 에서 사용할 File 객체
    /// </summary>
    public class TagFile : INotifyPropertyChanged
    {
        /// <summary>
        /// These start as empty lists so the Has* properties and FileTags can read Count without
        /// null checks before any face or text info is assigned.
        /// </summary>
        private IList<Tag> faceTags = new List<Tag>(), textTags = new List<Tag>();
        private IList<TEXTRESULT> fileTextTagInfos;
        private string fileFaceTagInfo;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// For scene results, the tuple is ordered like the tags in TitleLeft: Item1 is always
        /// shown, and Item2 and Item3 only when their Match is above zero.
        /// </summary>
        public TagFile(string filePath, Tuple<Tag, Tag, Tag> fileTagInfo)
        {
            FilePath = filePath;
            FileTagInfos = fileTagInfo;
        }

        /// <summary>
        /// Goes through the FileTextTagInfos setter, so textTags is rebuilt from the given results.
        /// </summary>
        public TagFile(string filePath, List<TEXTRESULT> fileTextInfo)
	    {
            FilePath = filePath;
            FileTextTagInfos = fileTextInfo;
	    }

        public TagFile(string filePath)
        {
            FilePath = filePath;
        }


        #region [Control Properties]

        /// <summary>
        /// Scene Tag 정보
        /// </summary>
        public bool IsSceneTag
        {
            get
            {
                return FileTagInfos != null;
            }
        }

        /// <summary>
        /// File 경로
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Base Tag 정보
        /// </summary>
        public Tuple<Tag, Tag, Tag> FileTagInfos
        {
            get;
            set;
        }

        /// <summary>
        /// Text Tag 정보
        /// </summary>
        public IList<TEXTRESULT> FileTextTagInfos
        {
            get
            {
                return fileTextTagInfos;
            }

            set
            {
                if (fileTextTagInfos != value)
                {
                    fileTextTagInfos = value;
                    textTags = new List<Tag>();
                    // This loop reads the list just stored, so assigning null when a list was set
                    // before would reach foreach with a null source.
                    foreach (var tag in fileTextTagInfos)
                    {
                        Tag textTag = new Tag();
                        textTag.Name = tag.szText;
                        textTag.DisplayName = tag.szText;
                        textTag.IsSelected = true;
                        textTags.Add(textTag);
                    }
                }
            }
        }

        /// <summary>
        /// Face Tag 정보
        /// </summary>
        public string FileFaceTagInfo
        {
            get { return fileFaceTagInfo; }
            set
            {
                if (fileFaceTagInfo != value)
                {
                    fileFaceTagInfo = value;
                    // Exactly one face tag is created per assignment, replacing any earlier one.
                    faceTags = new List<Tag>();
                    Tag faceTag = new Tag();
                    faceTag.Name = FileFaceTagInfo;
                    faceTag.DisplayName = fileFaceTagInfo;
                    faceTag.IsSelected = true;
                    faceTags.Add(faceTag);
                }
            }
        }

        /// <summary>
        /// 일치도가 높은 3개의 Tag
        /// </summary>
        public List<Tag> FileTags
        {
            get
            {
                // Tags are added in this order: scene tags, then the face tag, then text tags, and
                // a new list is built on each read.
                List<Tag> fileTags = new List<Tag>();
                if (FileTagInfos != null)
                {
                    fileTags.Add(FileTagInfos.Item1);
                    // Item2 and Item3 are included only with a positive Match, but Item1 is added
                    // unconditionally.
                    if (FileTagInfos.Item2.Match > 0)
                        fileTags.Add(FileTagInfos.Item2);
                    if (FileTagInfos.Item3.Match > 0)
                        fileTags.Add(FileTagInfos.Item3);
                }

                // faceTags and textTags are added only while their source info is non-empty, even
                // though the lists themselves are rebuilt only by the setters.
                if (!FileFaceTagInfo.IsNullOrEmpty())
                    fileTags.AddRange(faceTags);

                if (!FileTextTagInfos.IsNullOrEmpty())
                    fileTags.AddRange(textTags);
                return fileTags;
            }
        }

        public List<Tag> SceneTags
        {
            get
            {
                // Gives the same scene-tag selection as the first part of FileTags, without face
                // or text tags.
                List<Tag> fileTags = new List<Tag>();
                if (FileTagInfos != null)
                {
                    fileTags.Add(FileTagInfos.Item1);
                    if (FileTagInfos.Item2.Match > 0)
                        fileTags.Add(FileTagInfos.Item2);
                    if (FileTagInfos.Item3.Match > 0)
                        fileTags.Add(FileTagInfos.Item3);
                }
                return fileTags;
            }
        }


        /// <summary>
        /// Tag가 있는지 여부 리턴
        /// </summary>
        public bool HasSceneTag
        {
            get
            {
                return SceneTags.Count > 0;
            }
        }

        public bool SupportWriteTag
        {
            get
            {
                if (!String.IsNullOrEmpty(FilePath))
                {
                    string extension = Path.GetExtension(FilePath);
                    // The comparisons ignore case, so ".JPG" and ".Jpeg" qualify. A path with no
                    // extension yields an empty string and returns false.
                    return String.Compare(extension, ".jpg", true) == 0 || String.Compare(extension, ".jpeg", true) == 0 || String.Compare(extension, ".jpe", true) == 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Face Tag가 들어있는 리스트
        /// </summary>
        public IList<Tag> FaceTags
        {
            get
            {
                return faceTags;
            }
        }

        /// <summary>
        /// Face Tag가 있는지 여부 리턴
        /// </summary>
        public bool HasFaceTag
        {
            get
            {
                return faceTags.Count > 0;
            }
        }


        /// <summary>
        /// Text Tag가 들어있는 리스트
        /// </summary>
        public IList<Tag> TextTags
        {
            get { return textTags; }
        }

        /// <summary>
        /// Text Tag가 있는지 여부 리턴
        /// </summary>
        public bool HasTextTag
        {
            get { return textTags.Count > 0; }
        }

        /// <summary>
        /// 현재 파일이 가지고 있는 메타데이터 태그 정보
        /// </summary>
        public IList<string> MetadataTags
        {
            get
            {
                // Each read builds a new adapter over the file. Any exception while reading is
                // swallowed and the result falls back to an empty list.
                if (BraveRexHelper.isJPEG(FilePath))
                {
                    try
                    {
                        JpegMetadataAdapter jpegAdapter = new JpegMetadataAdapter(FilePath);
                        if (jpegAdapter.Metadata != null && jpegAdapter.Metadata.Keywords != null)
                            return jpegAdapter.Metadata.Keywords;

                    }
                    catch (Exception)
                    {
                    }
                }
                return new List<string>();
            }
            set
            {
                // The assigned value is never stored. Setting this only tells bindings to re-read
                // MetadataTags and AnyMetadataTags from the file.
                OnPropertyChanged("MetadataTags", "AnyMetadataTags");
            }
        }
        /// <summary>
        /// MetadataTag가 있는지 반환
        /// </summary>
        public bool AnyMetadataTags
        {
            get
            {
                if (!BraveRexHelper.isJPEG(FilePath))
                    return false;
                try
                {
                    JpegMetadataAdapter jpegAdapter = new JpegMetadataAdapter(FilePath);
                    // True only when the keyword list exists and holds at least one entry. Read
                    // failures also give false.
                    return jpegAdapter.Metadata != null && jpegAdapter.Metadata.Keywords != null && jpegAdapter.Metadata.Keywords.Count > 0;

                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        /// <summary>
        /// 파일의 인덱스
        /// </summary>
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// 파일의 상단 왼쪽 타이틀
        /// </summary>
        public string TitleLeft
        {
            get
            {
                if (FileTagInfos == null)
                    return "";

                var file = FileTagInfos;
                string strTemp = "";
                // For example, Index 2 with Item1 "Beach" 87, Item2 "Sea" 10 and Item3 at 0 gives
                // "[2] Beach 87%, Sea 10%".
                string strRet = String.Format("[{0}] {1} {2}%", Index, file.Item1.DisplayName, file.Item1.Match);
                if (file.Item2.Match > 0)
                {
                    strTemp = String.Format(", {0} {1}%", file.Item2.DisplayName, file.Item2.Match);
                    strRet += strTemp;
                }
                if (file.Item3.Match > 0)
                {
                    strTemp = String.Format(", {0} {1}%", file.Item3.DisplayName, file.Item3.Match);
                    strRet += strTemp;
                }
                return strRet;

            }
        }

        /// <summary>
        /// 파일의 상단 오른쪽 타이틀 (파일명)
        /// </summary>
        public string TitleRight
        {
            get { return Path.GetFileName(FilePath); }
        }

        /// <summary>
        /// Thumbnail 이미지
        /// </summary>
        public ImageSource Thumbnail
        {
            get
            {
                // The getter hands the path to ThumbnailManage. Once an image becomes available,
                // ReportThumbnailChanged must be called so bindings fetch it again.
                return ThumbnailManage.GetThumbnailAsyc(FilePath);
            }
        }

        /// <summary>
        /// 원래 Thumbnail get 시 로딩하도록 되어 있었는데
        /// 비동기로 수정하며 get 로직을 변경함
        /// 로딩 시 이 메서드를 호출하여 데이터 변경알림을 UI로 날려줌
        /// </summary>
        public void ReportThumbnailChanged()
        {
            OnPropertyChanged("Thumbnail");
        }

        #endregion
        #region [Interaction Properties]
        /// <summary>
        /// 파일 선택 여부
        /// </summary>
        public bool IsItemSelected
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Raises one PropertyChanged event per name, in the order given, and does nothing when no
        /// handler is attached.
        /// </summary>
        private void OnPropertyChanged(params string[] properties)
        {
            if (PropertyChanged != null)
            {
                foreach (string prop in properties)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(prop));
                }
            }
        }
    }
}
