using System;
using System.ComponentModel;
using Ellemex.Binky.Core;
using Ellemex.Binky.Core.Metadata;
using Ellemex.Nfx.Toolkit.FileTransaction;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.CommonContracts.MediaSource;
using Nfx.Toolkit;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Defines an item, which can have sub items and can be passed to the PTT for encoding. 
    /// Such an item is PttConfigurable, too.
    /// </summary>
    public interface IPttConfigurableItem : IItem, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The configurator the transcoder uses when this item is passed to the PTT for encoding.
        /// </summary>
        INMTranscoderItemConfigurator PttConfigurator { get; }
    }
}
