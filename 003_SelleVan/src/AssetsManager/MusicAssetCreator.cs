/*
 * Builds music assets for the Music category from metadata callbacks. An AbsolutePath key resolves
 * the file through the media asset manager and keeps a clone of the result as the current asset.
 * Name, Artist, Genre and Year are then written to that clone. Done appends the clone to the list
 * and New clears it, so metadata that arrives before a resolvable path, or that follows a path
 * that is not music, is ignored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SelleVan.Common;
using SelleVan.Assets.Interface;

namespace SelleVan.AssetsManager
{
    internal class MusicAssetCreator : AcmeMetadataSinkBase
    {
        public MusicAssetCreator()
        {
            this.CategoryType = CategoryType.Music;
        }
        //这算是AssetCreator的接口方法
        public override IList<Asset> AssetList
        {
            get
            {
                return _assetList;
            }

        }
        //这个方法用于MetaData的赋值，而且是基类（AcmeMetdataSinkBase）要求的方法同理GraphicObjectCreator。
        public override void SetMetadata(string identify, object value)
        {
            // A second AbsolutePath in the same round replaces the current asset, dropping
            // whatever was set on the first. If the lookup does not give a MusicAsset, the current
            // asset becomes null and the later keys are skipped.
            if (AcmeMetadataSinkBase.IdentifyMatch(identify, "AbsolutePath"))
            {
                string strAbsolutePath = Convert.ToString(value, CultureInfo.CurrentCulture);
                _currentAsset = MediaAssetManager.Instant.TryGetMediaAsset(strAbsolutePath) as MusicAsset;
                //再申请一个MusicAsset，让原来的不受影响
                if (_currentAsset != null)
                {
                    _currentAsset = _currentAsset.Clone() as MusicAsset;
                }
            }
            else 
            {
                // Each of the other keys writes only to an existing asset. Text is converted with
                // the current culture, and Year is kept as text.
                if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Name"))
                {
                    if (_currentAsset != null)
                    {
                        _currentAsset.Name = Convert.ToString(value, CultureInfo.CurrentCulture);
                    }
                }
                else
                {
                    if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Artist"))
                    {
                        if (_currentAsset != null)
                        {
                            _currentAsset.Artist = Convert.ToString(value, CultureInfo.CurrentCulture);
                        }
                    }
                    else
                    {
                        if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Genre"))
                        {
                            if (_currentAsset != null)
                            {
                                _currentAsset.Genre = Convert.ToString(value, CultureInfo.CurrentCulture);
                            }
                        }
                        else
                        {
                            if (AcmeMetadataSinkBase.IdentifyMatch(identify, "Year") && _currentAsset != null)
                            {
                                _currentAsset.Year = Convert.ToString(value, CultureInfo.CurrentCulture);
                            }
                        }
                    }
                }
            }
        }
       
        /// <summary>
        /// The GUID is not used. Starting a round only drops the previous asset, which Done has
        /// already listed.
        /// </summary>
        public override void New(Guid guid)
        {
            this._currentAsset = null;
        }
        
        public override bool Done()
        {
            this.SaveCurrentAsset();
            return true;
        }
        /// <summary>
        /// Nothing is added when no music asset was resolved in this round.
        /// </summary>
        private void SaveCurrentAsset()
        {
            if (this._currentAsset != null)
            {
                this._assetList.Add(this._currentAsset);
            }
        }


        private MusicAsset _currentAsset;

        private IList<Asset> _assetList = new List<Asset>();
    }
}
