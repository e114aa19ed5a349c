/*
 * Represents an AVCHD title as a DVD stream container. It passes its arguments unchanged to
 * PttDvdStreamContainer and adds only the IAVCHDTitle interface.
 */
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding.PTT.Helpers;
using Ellemex.Recode.Helper;
using NMTTranscoderLib;
using System;
using System.ComponentModel;

namespace Ellemex.Recode.Encoding
{
	internal class PttAVCHD : PttDvdStreamContainer, IAVCHDTitle, IStreamContainer, IMediaItem, IItem, INotifyPropertyChanged, IDisposable, ICompressableItem
	{
		public PttAVCHD(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous): base(configurator, parent, previous)
		{
		}
	}
}
