/*
 * Sidebar entry for one place group. Its rename and delete commands pass the item's ItemContext to
 * the matching commands on the places view model it was built with. The context menu is picked
 * once, in the constructor, from that view model's runtime type.
 */
using System.Windows.Controls;
using System.Windows.Input;
using MediaHub.Sdk.Helper;
using Ellemex.Library;
using Elnolin.Sdk.ViewModels;
using Elnolin.Views;

namespace Elnolin.ViewModels
{
    public class PlaceGroupSidebarItem : SidebarItem
    {
        private ImageVideoPlacesViewModel imageVideoPlaces;

        public PlaceGroupSidebarItem(string sidebarTitle, string viewMode, object itemContext, ImageVideoPlacesViewModel imageVideoPlaces)
            : base(ImageResourceHelper.GetImageResource(ImageResource.SIDEBAR_ALBUMACTOR_ITEM_IMAGE).AbsoluteUri, viewMode, itemContext)
        {
            // An ImagePlacesViewModel gets the image create-new menu; any other value, null
            // included, gets the video one.
            ContextMenu = new PlaceGroupSidebarContextMenu((imageVideoPlaces is ImagePlacesViewModel) ? Elnolin.Sdk.Composition.SidebarContextMenuId.ImageCreateNew : Elnolin.Sdk.Composition.SidebarContextMenuId.VideoCreateNew);
            this.SidebarTitle = sidebarTitle;
            this.imageVideoPlaces = imageVideoPlaces;
        }

        public override string AutomationId
        {
            get
            {
                return Ellemex.MediaLibrary.AutomationId.GroupName;
            }
        }

        /// <summary>
        /// Runs the delete only when its gate allows it, so a refused delete is silently ignored.
        /// </summary>
        public override void DeleteAction()
        {
            if (DeletePlaceGroupCommand.CanExecute(null))
            {
                DeletePlaceGroupCommand.Execute(null);
            }
        }

        /// <summary>
        /// Fixed at false for every place-group item.
        /// </summary>
        public static bool AllowInvalidFileNameChar
        {
            get { return false; }
        }

        /// <summary>
        /// Each read returns a new GenericCommand. Both callbacks ignore their parameter and ask
        /// the places view model's rename command about this item's ItemContext, so enablement
        /// always follows that command.
        /// </summary>
        public ICommand RenamePlaceGroupCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                                             {
                                                 return imageVideoPlaces.RenamePlaceGroupCommand.CanExecute(this.ItemContext);
                                             },
                    ExecuteCallback = parameter =>
                                          {
                                              imageVideoPlaces.RenamePlaceGroupCommand.Execute(this.ItemContext);
                                          },
                };
            }
        }

        /// <summary>
        /// Built the same way as the rename command, forwarding to the places view model's delete
        /// command with ItemContext.
        /// </summary>
        public ICommand DeletePlaceGroupCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                                             {
                                                 return imageVideoPlaces.DeletePlaceGroupCommand.CanExecute(this.ItemContext);
                                             },
                    ExecuteCallback = parameter =>
                                          {
                                              imageVideoPlaces.DeletePlaceGroupCommand.Execute(this.ItemContext);
                                          },
                };
            }
        }
    }
}
