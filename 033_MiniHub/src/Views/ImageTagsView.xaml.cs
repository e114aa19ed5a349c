/*
 * Declares two exported views, one for image tags and one for video tags. They differ only in the
 * view-setting entry and the view model that each constructor takes by key from shared registries.
 * Because both are non-shared parts, every composition request builds a new view bound to the view
 * model stored under its key.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;
using System.Windows.Controls;
using Ellemex.MediaLibrary;
using Ellemex.Library.Setting;
using Elnolin.Settings;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using Elnolin.Sdk.ViewModels;
using System.ComponentModel.Composition;
using MiniHub.ViewModels;
using Elnolin.Sdk.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Ellemex.Library.Extensions;

namespace MiniHub.Views
{
  #region Tag
  [ExportView("ImageVideoLibraryViewMode.ImageTags")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class ImageTagsView : ImageVideoTagsView
  {
    public ImageTagsView()
    {
      this.Setting = MiniHub.Helper.MiniHubViewSettingsHelper.Instance.Settings["ImageTagsView"];
      this.DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.ImageTags"];
    }
  }

  /// <summary>
  /// The export name equals the view-model key used in the constructor, so the view and its view
  /// model are paired by one string.
  /// </summary>
  [ExportView("ImageVideoLibraryViewMode.VideoTags")]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class VideoTagsView : ImageVideoTagsView
  {
    public VideoTagsView()
    {
      this.Setting = MiniHub.Helper.MiniHubViewSettingsHelper.Instance.Settings["VideoTagsView"];
      this.DataContext = Locator.Instance.ViewModels["ImageVideoLibraryViewMode.VideoTags"];
    }
  }
  #endregion
}
