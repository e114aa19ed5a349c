/*
 * Handles the person, group and face commands of the face browsing view model, and keeps its
 * detail list in step with face changes. Change handlers take person keys or face lists and then
 * refresh person groups or add and remove items in DetailCollection. Which persons count is chosen
 * from the current view state: group detail, a person opened from the start page, or the selected
 * groups. Each command property builds a new GenericCommand on every get, so its can-execute
 * checks read the selection and view flags at the moment they run. Database changes go through
 * static FaceOperations calls. Dialogs gather names or target persons first, and some commands
 * then raise group-change events, rebuild the group category or track an analytics event.
 */
using Media.Scanners.FaceAnalysisInterface;
using Medialib;
using Ellemex.Framework.Database;
using Ellemex.Framework.Database.Entity;
using Ellemex.Framework.Middle;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.Library.Helper;
using Ellemex.MediaHub;
using Ellemex.MediaLibrary;
using Elnolin.Plugins.FaceRecognition.Dialogs;
using Elnolin.Plugins.FaceRecognition.Helpers;
using Elnolin.Plugins.FaceRecognition.Models;
using Elnolin.Plugins.FaceRecognition.Resources;
using Elnolin.Plugins.FaceRecognition.Views;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Attributes.UI.Ribbon;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Entitlement;
using Elnolin.Sdk.Events;
using Elnolin.Sdk.Features;
using Elnolin.Sdk.Features.LastView;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
	/// <summary>
	/// ViewModel for face recognition media browsing.
	/// </summary>
    public partial class FacesBrowsingViewModel : FacesBrowsingViewModelBase, IQuickSlideshowPlayer, ISendMailer, IEditImageItemsProvider, ILastViewSupport
	{
        /// <summary>
        /// Matches each person group in PersonCollection against the changed keys and raises change
        /// notifications for the three count properties, so bound counts refresh without rebuilding
        /// the collection. A null PersonCollection is ignored, and a key passed twice notifies the
        /// same group twice.
        /// </summary>
        private void OnPersonFacesCountChanged(IEnumerable<long> personKeys)
        {
            if (PersonCollection == null)
            {
                return;
            }

            // A cross join filtered on equal keys: with 50 groups and 3 keys it checks 150 pairs
            // and yields one group per matching pair.
            var changedGroups = from person in PersonCollection
                from key in personKeys
                where person.PersonKey == key
                select person;

            foreach (var group in changedGroups)
            {
                group.ReportPropertyChanged("ItemCount", "Confirmed", "Suggested");
            }
        }

        /// <summary>
        /// Adds newly reported faces to the open detail list. Only faces of the persons the current
        /// view shows are added, and only if their FaceKey is not listed yet. If no view state
        /// supplies person keys, the method returns without adding anything.
        /// </summary>
        private void AddFaceToDetailCollection(IList<FaceItemViewModel> faces)
        {
            if (DetailCollection == null || faces.IsNullOrEmpty())
			{
				return;
			}

			IEnumerable<long> personKeys = null;
			// Set only for a person opened from the start page, so suggested faces get their state
			// recomputed against the person's face already in the list.
			bool reCalcState = false;

			// Decide the view state
			if (IsGroupDetailView)
			{
				// Entering group detail clears any start-page person, so a later call does not
				// take the start-page branch.
				InternalSelectedPersonFromStartPage = -1;

				if (CurrentSelectedGroup != null)
				{
					personKeys = CurrentSelectedGroup.PersonKeys;
				}
			}
			else if (InternalSelectedPersonFromStartPage > 0)
			{
				// The start-page person stays active only in the two face modes. In any other mode
				// it is cleared and personKeys stays null, so nothing is added.
				if (FaceItemViewMode == FaceItemViewMode.FaceThumbnail ||
					FaceItemViewMode == FaceItemViewMode.FacePhotos)
				{
					// For start-page person 42 in FaceThumbnail mode, personKeys becomes {42} and
					// only faces of person 42 are considered.
					personKeys = new List<long>() { InternalSelectedPersonFromStartPage };
					reCalcState = true;
				}
				else
				{
					InternalSelectedPersonFromStartPage = -1;
				}
			}
			else if (SelectedGroups != null)
			{
				// A deferred query over the selected groups; Distinct keeps one key per person.
				personKeys = SelectedGroups.Select(item => item.PersonKey).Distinct();
            }

            if (personKeys == null)
                return;

            foreach (var face in faces)
            {
                // The FaceKey check keeps a face from being added twice when the same change is
                // reported again.
                if (personKeys.Contains(face.PersonKey) &&
                    !DetailCollection.Any(item => item.FaceKey == face.FaceKey))
                {
                    // New items take the current face-only or full-photo mode so they render like
                    // the rest of the list.
                    face.IsPhotoView = IsFullPhotoView;

                    if (IsGroupDetailView)
                    {
                        // Group detail lists only confirmed faces; suggested and other faces of
                        // group members are skipped.
                        if (face.FaceKind == FaceState.Face_Confirm)
                        {
                            DetailCollection.AddRange(new List<FaceItemViewModel>() { face });
                        }
                    }
                    else
                    {
                        // Calculate the matched person suggested face target state.
                        if (face.FaceKind == FaceState.Face_Suggest && reCalcState)
                        {
                            // Looks up the face the suggestion was matched to. A suggestion with
                            // MatchedFaceKey 7 is compared with the list item whose FaceKey is 7;
                            // if that item is not listed, the state is left unchanged.
                            FaceItemViewModel personFace = DetailCollection.FirstOrDefault(item => item.FaceKey == face.MatchedFaceKey);

                            if (personFace != null)
                            {
                                face.CalculateUnnamedFaceState(false, personFace);
                            }
                        }

                        // Outside group detail, faces of every kind for a listed person are added.
                        DetailCollection.AddRange(new List<FaceItemViewModel>() { face });
                    }
                }
            }
        }

        /// <summary>
        /// Removes list items whose FaceKey is in faceKeys with a single RemoveRange call. Keys not
        /// in the list are ignored, and nothing changes when none match.
        /// </summary>
        private void RemoveFaceFromDetailCollection(IList<long> faceKeys)
        {
            if (DetailCollection == null || faceKeys.IsNullOrEmpty())
                return;

            // ToList takes a snapshot of the matches, so the collection is not modified while the
            // Where query is still reading it.
            var removeFaces = DetailCollection.Where(item => faceKeys.Contains(item.FaceKey)).ToList();

            if (removeFaces.Any())
                DetailCollection.RemoveRange(removeFaces);
        }

        /// <summary>
        /// Unlinks each given face from its person in the database, one call per face. The detail
        /// list is not touched here.
        /// </summary>
        private static void RemoveFaces(IEnumerable<FaceItemViewModel> faceItems)
        {
            if (faceItems == null)
                return;

            foreach (FaceItemViewModel item in faceItems)
            {
                FaceOperations.RemoveFaceFromPerson(item.FaceKey);
            }
        }

        //only use for unnamed faces.
        private static void IgnoreUnnamedFace(FaceItemViewModel faceItem)
		{
            // Faces in any state other than suggested are left alone, so confirmed faces cannot be
            // ignored through this path.
            if (faceItem.FaceKind != FaceState.Face_Suggest)
                return;

            FaceOperations.IgnoreFace(faceItem.FaceKey);
        }

        #region Ribbon Commands
        /// <summary>
        /// Gets the license setup command.
        /// </summary>
        /// <value>The license setup command.</value>
        public static ICommand OpenLicenseSetupCommand
        {
            get
            {
                return new GenericCommand
                {
                    ExecuteCallback = obj => {
                        // Collects only the digit characters of the product name and appends them
                        // to a fixed web address. Process.Start then opens that address with the
                        // system's default handler.
                        var uber = new StringBuilder();
                        var pname = LicenseHelper.GetProductName();
                        foreach (var c in pname)
                        {
                            if (char.IsNumber(c))
                                uber.Append(c);
                        }
                        Process.Start("https://www.vendor.example/redir.php?id=13345&x-source=software.{!--Region::2--}.{!--Lang3--}.nmh" + uber.ToString() + ".market");
                    }
                };
            }
        }

        public override ICommand OverviewCommand
        {
            get
            {
                // Enabled only in face detail. It returns to the stack view and then to the
                // description view, in that order.
                return new GenericCommand
                {
                    CanExecuteCallback = param => IsFaceDetailView,
                    ExecuteCallback = param => {
                        GoToFaceStackView();
                        GoToFaceDescriptionView();
                    }
                };
            }
        }

        public ICommand ToggleFaceOnlyCommand
        {
            get
            {
                // Both photo toggles are enabled in face detail, or in group detail once it has
                // items. They only set IsFullPhotoView.
                return new GenericCommand
                {
                    CanExecuteCallback = param =>
                        IsFaceDetailView ||
                        (IsGroupDetailView && !DetailCollection.IsNullOrEmpty()),
                    ExecuteCallback = param => {
                        IsFullPhotoView = false;
                    }
                };
            }
        }

        public ICommand ToggleFullPhotoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = param => IsFaceDetailView ||
                        (IsGroupDetailView && !DetailCollection.IsNullOrEmpty()),
                    ExecuteCallback = param => {
                        IsFullPhotoView = true;
                    }
                };
            }
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether one of the groups is selected only.
        /// </summary>
        [PropertyDependency("SelectedFaceItems")]
        public bool IsSingleGroupSelection
        {
            get
            {
                // True when every selected face shares the first face's PersonKey, so a single
                // selected face gives true. No selection gives false.
                if (SelectedFaceItems.IsNullOrEmpty())
                    return false;

                var firstItem = (FaceItemViewModel)SelectedFaceItems.First();

                return SelectedFaceItems.All(item => ((FaceItemViewModel)item).PersonKey == firstItem.PersonKey);
            }
        }

        /// <summary>
        /// In the stack view, exactly one selected face counts as single selection; other views
        /// keep the base rule.
        /// </summary>
        [PropertyDependency("SelectedItems")]
        public override bool SingleSelection => IsFaceStackView ? SelectedFaceItems.Count() == 1 : base.SingleSelection;

        [PropertyDependency("SelectedFaceItems")]
        public bool IsThereNamedFaceSelected
        {
            // The answer comes from SelectedNamedPersonItems; a null SelectedFaceItems returns
            // false first.
            get { return SelectedFaceItems != null && SelectedNamedPersonItems.Any(); }
        }

		[PropertyDependency("SelectedFaceItems")]
		public bool IsAnyUnconfirmedSelection
		{
			get
			{
                if (SelectedFaceItems == null)
                    return false;

                // Face_Any is the kind treated here as unconfirmed. OfType skips selected items
                // that are not face view models.
                return SelectedFaceItems.OfType<FaceItemViewModel>()
                                        .Any(item => item.FaceKind == FaceState.Face_Any);
			}
		}

		[PropertyDependency("SelectedFaceItems")]
		public bool IsAnyConfirmedSelection
		{
			get
			{
                if (SelectedFaceItems == null)
                    return false;

                return SelectedFaceItems.OfType<FaceItemViewModel>().Any(item => item.FaceKind == FaceState.Face_Confirm);
			}
		}

		[PropertyDependency("IsAnyConfirmedSelection", "IsAnyUnconfirmedSelection")]
		public bool IsMixedSelection => IsAnyConfirmedSelection && IsAnyUnconfirmedSelection;

		/// <summary>
		/// Read from the saved application settings on every get.
		/// </summary>
		public bool IsFaceDetectionDisabled => Properties.Settings.Default.IsDisableAutoDetection;

		/// <summary>
		/// Gets the command to switch to the detail view of the selected face group.
		/// </summary>
		public ICommand SwitchToFaceDetailViewCommand
		{
			get
			{
				// Opening face detail needs the stack view and a selection confined to one person.
				return new GenericCommand
				{
                    CanExecuteCallback = param => IsFaceStackView &&
                                                    IsSingleGroupSelection,
                    ExecuteCallback = param => BuildFaceDetailView()
                };
			}
		}

        public ICommand CreateFaceGroupCommand
        {
            get
            {
                // Requires the face recognition license and at least one selected named person. It
                // creates a group from the selection and then logs the analytics event.
                return new GenericCommand
                {
                    CanExecuteCallback = param =>
                        FaceLicenseHelper.IsFaceRecognitionLicensed &&
                        SelectedNamedPersonItems.Any(),
                    ExecuteCallback = param =>
                                      {
                                          CreateFaceGroup(createEmptyGroup: false);

                                          GAnalyticsHelper.TrackEvent(
                                            "Happend Screen",
                                            "General",
                                            "Manage Photo",
                                            "Manage photo in Group");
                                      }
                };
            }
        }

        public ICommand CreateNewGroupCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = param => FaceLicenseHelper.IsFaceRecognitionLicensed,
                    ExecuteCallback = param =>
                    {
                        // When another view model is in front, this delegates to the empty-group
                        // command instead of using this view's selection.
                        if (MainView.CurrentContentViewModel != null
                            && MainView.CurrentContentViewModel != this)
                        {
                            CreateEmptyFaceGroupCommand.Execute(null);
                        }
                        else if (IsFaceDetailView)
                        {
                            if (DetailCollection == null)
                                return;

                            // In face detail the group is built from the distinct persons of the
                            // listed faces. A null list returns before the analytics event is
                            // sent.
                            CreateFaceGroup(createEmptyGroup: false, personKeys: DetailCollection.Select(item => item.PersonKey).Distinct());
                        }
                        else
                        {
                            // In group detail an empty group is created; in other views the
                            // selection supplies the members.
                            CreateFaceGroup(createEmptyGroup: IsGroupDetailView);
                        }

                        GAnalyticsHelper.TrackEvent(
                            "Happend Screen",
                            "General",
                            "Manage Photo",
                            "Manage photo in Group");
                    }
                };
            }
        }

        public ICommand CreateEmptyFaceGroupCommand
        {
            get
            {
                return new GenericCommand
                           {
                               CanExecuteCallback = param => FaceLicenseHelper.IsFaceRecognitionLicensed,
                               ExecuteCallback = param => CreateFaceGroup(createEmptyGroup: true)
                           };
            }
        }

		public ICommand DeleteFaceGroupCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = parameter => FaceLicenseHelper.IsFaceRecognitionLicensed,
					ExecuteCallback = parameter =>
					{
						// Only a FacesGroupViewModel parameter is acted on; any other parameter
						// does nothing.
						var faceGroup = parameter as FacesGroupViewModel;
						if (faceGroup != null)
						{
							// Answering No leaves the group untouched.
							if (UXMessageBox.Show(string.Format(CultureInfo.CurrentCulture, Strings.IDS_PLUGIN_FACES_DELETE_GROUP_QUESTION, faceGroup.GroupName), Strings.IDS_PLUGIN_FACES_DELETE_GROUP, MessageBoxButton.YesNo) == MessageBoxResult.No)
							{
								return;
							}

							// The steps run in order: delete the group in the database, notify
							// listeners with the removed group, drop it from the local list, then
							// rebuild the group category.
							FaceOperations.DeleteGroup(faceGroup.GroupKey);

							OnFacesGroupChange(new FacesGroupEventArgs(faceGroup, FacesGroupAction.Remove));

							faceGroupList.Remove(faceGroup);
							CreateGroupCategory();
						}
					}
				};
			}
		}

		public ICommand RenameFaceGroupCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = parameter => true,
					ExecuteCallback = parameter =>
					{
						// Only a group already in faceGroupList is switched into name-editing
						// mode.
						var faceGroup = parameter as FacesGroupViewModel;
						if (faceGroupList.Contains(faceGroup))
						{
							if (faceGroup != null)
							{
								faceGroup.IsEditingName = true;
							}
						}
					}
				};
			}
		}

		/// <summary>
		/// Gets the command to remove a Group Person
		/// </summary>
		public ICommand RemoveGroupPersonCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = parameter =>
					{
						// Disabled only when group detail is showing with no items; enabled in
						// every other state.
						if (IsGroupDetailView && DetailCollection.IsNullOrEmpty())
						{
							return false;
						}
						return true;
					},
					ExecuteCallback = parameter =>
					{
					}
				};
			}
		}

		/// <summary>
		/// Gets the command to rename person.
		/// </summary>
		public ICommand RenamePersonCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = parameter =>
					{
						// Two or more groups are accepted only in the stack view, and one group in
						// any view; three groups in a detail view gives false. There must then be
						// a selected face or a listed detail item.
						if (!SelectedGroups.IsNullOrEmpty())
						{
							if ((IsFaceStackView && SelectedGroups.Count >= 2) || SelectedGroups.Count == 1)
							{
								return !SelectedFaceItems.IsNullOrEmpty() || !DetailCollection.IsNullOrEmpty();
							}
						}
						return false;
					},
					ExecuteCallback = parameter =>
					{
                        // In the stack view, several persons are renamed to one name together. A
                        // name passed as the parameter skips the dialog.
                        if (IsFaceStackView && SelectedGroups.Count >= 2)
                        {
                            string personName = parameter as string;

                            if (string.IsNullOrEmpty(personName))
                            {
                                RenamePersonDialog renamePersonDialog = new RenamePersonDialog
                                                                      {
                                                                          Owner = Application.Current.FindActiveWindow()
                                                                      };
                                // Closing the dialog without OK ends the command without renaming.
                                renamePersonDialog.ShowDialog();

                                if (renamePersonDialog.Result != MessageBoxResult.OK)
                                {
                                    return;
                                }

                                personName = renamePersonDialog.PersonName;
                            }

                            // An empty name from the dialog renames nothing.
                            if (!string.IsNullOrEmpty(personName))
                            {
                                RenamePersons(SelectedGroups, personName);
                            }
                        }
                        else
                        {
                            // For a single person, the person of the first selected face is
                            // renamed in place. In face detail it falls back to the first detail
                            // item.
                            FaceItemViewModel faceItem = SelectedFaceItems.OfType<FaceItemViewModel>().FirstOrDefault();
                            if (faceItem == null)
                            {
                                if (IsFaceDetailView && DetailCollection != null)
                                {
                                    faceItem = DetailCollection.FirstOrDefault();
                                }
                                if (faceItem == null)
                                {
                                    return;
                                }
                            }

                            // RenamingPerson listeners are told first, with null event args.
                            if (RenamingPerson != null)
                            {
                                RenamingPerson(this, null);
                            }

                            // Name editing starts after about 500 ms. The wait runs on a pool
                            // thread and StartEditPersonName is then marshalled to the dispatcher,
                            // so the UI thread is not blocked and editing begins after the
                            // RenamingPerson handlers have run.
                            CustomThreadPool.QueueUserWorkItem(() => {
                                Thread.Sleep(500);
                                Dispatcher.BeginInvoke(new Action(() => {
                                    faceItem.Person.StartEditPersonName();
                                }));
                            });
                        }
					}
				};
			}
		}

		/// <summary>
		/// Gets the command to remove person.
		/// </summary>
		public ICommand RemovePersonCommand
		{
			get
			{
			    return new GenericCommand
			    {
			        CanExecuteCallback = param =>
			        {
			            // Enabled in the stack view with a face selected, or in face detail.
			            // SelectedGroups must also be non-null.
			            bool canExecute = (IsFaceStackView && !SelectedFaceItems.IsNullOrEmpty()) ||
			                                 IsFaceDetailView;

			            return SelectedGroups != null && canExecute;
			        },
			        ExecuteCallback = param =>
			        {
			            // Persons are deleted first, then SetSelectedItems refreshes the
			            // selection.
			            DeletePersons(SelectedGroups);
			            SetSelectedItems();
			        }
			    };
			}
		}

        /// <summary>
        /// Removes the selected persons from the database.
        /// </summary>
        /// <param name="groups">The selected person items.</param>
	    public static void DeletePersons(IEnumerable<CollectionViewGroupWrapper> groups)
	    {
	        // Deletes the person behind each group's key face. Groups whose key item is an empty
	        // face are skipped, and a null sequence does nothing.
	        if (groups == null)
	            return;

	        foreach (CollectionViewGroupWrapper groupWrapper in groups)
	        {
	            FaceItemViewModel faceItem = groupWrapper.KeyItem;
	            if (faceItem.IsEmptyFace == false)
	                FaceOperations.DeletePerson(faceItem.Person.PersonKey);
	        }
	    }


		/// <summary>
		/// Gets the command to add a person to the selected face group.
		/// </summary>
		public ICommand AddPersonToGroupCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = param => !SelectedFaceItems.IsNullOrEmpty(),
					ExecuteCallback = param =>
					{
						// A null parameter adds nothing, but the analytics event is still sent. A
						// non-null parameter is unboxed as a long.
						if (param != null)
						{
							var personKey = (long)param;
							AddPersonsToGroup(personKey);
						}
						GAnalyticsHelper.TrackEvent(
							"Happend Screen",
							"General",
							"Manage Photo",
							"Manage photo in Group");
					}
				};
			}
		}

		/// <summary>
		/// Gets the command to add a person to group.
		/// </summary>
		public ICommand AddToGroupCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = param => IsThereSelectedPerson,
					ExecuteCallback = param =>
					{
                        if (param != null)
                        {
                            var personKey = (long)param;

                            // Selected faces take priority. With none selected, face detail
                            // supplies the distinct positive person keys of its listed faces, so
                            // faces with key 0 or less are left out: keys 5, 5 and 0 give {5}.
                            if (SelectedFaceItems.Any())
                            {
                                AddPersonsToGroup(personKey);
                            }
                            else if (IsFaceDetailView && DetailCollection != null)
                            {
                                var personKeys = DetailCollection.Where(item => item.PersonKey > 0)
                                                                 .Select(item => item.PersonKey).Distinct();
                                AddPersonsToGroup(personKey, personKeys);
                            }

                            GAnalyticsHelper.TrackEvent(
                                "Happend Screen",
                                "General",
                                "Manage Photo",
                                "Manage photo in Group");
                        }
                    }
				};
			}
		}

        public override ICommand ShowTaskbarPopupWindowCommand
        {
            get
            {
                return new GenericCommand
                           {
                               CanExecuteCallback = param =>
                               {
                                   // Only MenuItem parameters can be enabled. The add-to-group
                                   // item needs at least one existing group, then either a named
                                   // selection outside face detail or, in face detail, a listed
                                   // face with a non-empty person name.
                                   var menuItem = param as MenuItem;
                                   if (menuItem != null)
                                   {
                                       if (string.Compare(menuItem.Name, "addToGroupMenuItem", StringComparison.Ordinal) == 0)
                                       {
                                           if (CurrentFaceGroupCollection.IsNullOrEmpty())
                                           {
                                               return false;
                                           }

                                           if (!IsFaceDetailView)
                                           {
                                               return IsThereNamedFaceSelected;
                                           }

                                           return !DetailCollection.IsNullOrEmpty() && DetailCollection.Any(faceItem => !string.IsNullOrEmpty(faceItem.PersonName));
                                       }

                                       // Other menu items need a face selection in face detail; in
                                       // every other case they fall back to the base rule.
                                       if (IsFaceDetailView && SelectedFaceItems.IsNullOrEmpty() && string.Compare(menuItem.Name, "addToGroupMenuItem", StringComparison.Ordinal) != 0)
                                       {
                                           return false;
                                       }

                                       return base.ShowTaskbarPopupWindowCommand.CanExecute(param); 
                                   }

                                   return false;
                               },
                               ExecuteCallback = param => ShowTaskbarPopupWindow(param as MenuItem)
                           };
            }
        }

		#region FaceDetailCommand
		// remove face from person
		public ICommand RemoveFaceFromPersonCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = param =>
					{
						// Removal needs a detail view, a selection with no suggested faces, and
						// all selected faces belonging to one person. Two confirmed faces of
						// persons 3 and 4 give false.
						if (IsFaceDetailView || IsGroupDetailView)
						{
							if (!SelectedFaceItems.IsNullOrEmpty())
							{
								if (!SelectedFaceItems.Any(item => ((FaceItemViewModel)item).FaceKind == FaceState.Face_Suggest) &&
									SelectedFaceItems.Select(item => ((FaceItemViewModel)item).PersonKey).Distinct().Count() == 1)
								{
									return true;
								}
							}
						}
						return false;
					},
					ExecuteCallback = param =>
					{
                        // Only the database is changed here; RemoveFaceFromDetailCollection is not
                        // called by this command.
                        var faceItems = SelectedFaceItems.OfType<FaceItemViewModel>();
                        RemoveFaces(faceItems);
					}
				};
			}
		}

		// update face on person
		public ICommand MoveFaceToPersonCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = param =>
					{
						// Enabled for exactly one selected face whose kind is confirmed, Face_Any
						// or Face_ConfirmUnlinked.
						if (!SelectedFaceItems.IsNullOrEmpty() && SelectedFaceItems.Count() == 1)
						{
							if (SelectedFaceItems.Count() == 1)
							{
								var faceItem = (FaceItemViewModel)SelectedFaceItems.First();

								if (faceItem.FaceKind != FaceState.Face_Confirm &&
									faceItem.FaceKind != FaceState.Face_Any &&
									faceItem.FaceKind != FaceState.Face_ConfirmUnlinked)
								{
									return false;
								}
							}
							return true;
						}
						return false;
					},
					ExecuteCallback = param =>
					{
						// With no parameter the user picks the target person in a dialog;
						// otherwise the parameter is unboxed as the target person key.
						if (param == null || string.IsNullOrEmpty(param.ToString()))
						{
							if (SelectedFaceItems.Count() < 1)
								return;

							var faceItem = SelectedFaceItems.FirstOrDefault() as FaceItemViewModel;
							if(faceItem==null)
								return;

							IList<CollectionViewGroupWrapper> personViewModels = PersonCollection;
							FacesSelectionDialog dialog = new FacesSelectionDialog();
							FacesSelectionDialogView selectionView = new FacesSelectionDialogView()
							{
								Owner = Application.Current.FindActiveWindow(),
								DataContext = dialog
							};

						    // Each person becomes one dialog item built from its key face.
						    foreach (var personItem in personViewModels)
						    {
						        var faceItems = new List<FaceItemViewModel>();
						        faceItems.Add(personItem.KeyItem);
						        dialog.FaceCollection.Add(new FacesSelectionItem(faceItems));
						    }

							selectionView.ShowDialog();

							// The face is confirmed to the chosen person only on OK with a choice
							// made. The analytics event is sent only on this dialog path.
							if (selectionView.Result == MessageBoxResult.OK && dialog.SelectedFace != null)
							{
								FaceOperations.ConfirmFace(faceItem.FaceKey, dialog.SelectedFace.Person.PersonKey);
                                GAnalyticsHelper.TrackEvent(
                                    "Happend Screen",
                                    FaceGAEvents.CatogoryManagePhoto,
                                    FaceGAEvents.MovingFaceToAnotherPerson,
                                    FaceGAEvents.LabelManagePhoto);
                            }
						}
						else
						{
							FaceOperations.ConfirmFace(((FaceItemViewModel)SelectedFaceItems.First()).FaceKey, (long)param);
						}
					}
				};
			}
		}

		public ICommand ChangePersonPhotoCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = param =>
					{
						// Enabled for one selected face of an allowed kind that is not already its
						// person's key face.
						if (!SelectedFaceItems.IsNullOrEmpty() && SelectedFaceItems.Count() == 1)
						{
							var faceItem = (FaceItemViewModel)SelectedFaceItems.First();
							if (faceItem.FaceKind != FaceState.Face_Confirm &&
								faceItem.FaceKind != FaceState.Face_Any &&
								faceItem.FaceKind != FaceState.Face_ConfirmUnlinked)
							{
								return false;
							}

							if (faceItem.PersonKeyFace != faceItem.FaceKey)
							{
								return true;
							}
						}
						return false;
					},
					ExecuteCallback = param =>
					{
                        var faceItem = SelectedFaceItems.OfType<FaceItemViewModel>().FirstOrDefault();
                        if (faceItem != null)
						{
							// Makes the selected face the key face of its person, passing its kind
							// along.
							FaceOperations.SetPersonKeyFace(faceItem.Person.PersonKey, faceItem.FaceKey, faceItem.FaceKind);
						}
					}
				};
			}
		}

		public ICommand ConfirmAllFaceCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback =
						param => !IsFaceDetailView || DetailCollection == null
								 || DetailCollection.Any(item => item.FaceKind == FaceState.Face_Any),
					ExecuteCallback = param =>
					{
						if (IsFaceDetailView && DetailCollection != null)
						{
							var faceItems = DetailCollection.Where(item => item.FaceKind == FaceState.Face_Any);
							var faceItem = faceItems.FirstOrDefault();
							if (faceItem != null)
							{
								// Every Face_Any item in the list is confirmed to the person of
								// the first such item; three unconfirmed faces of person 9 are all
								// confirmed to 9.
								ConfirmFaces(faceItems, faceItem.PersonKey);
							}
						}
					}
				};
			}
		}

		public ICommand ConfirmFaceCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = param => !SelectedFaceItems.IsNullOrEmpty() &&
						   SelectedFaceItems.OfType<FaceItemViewModel>().Any(item => item.FaceKind == FaceState.Face_Any),
					ExecuteCallback = param =>
					{
						// Acts only in face detail; elsewhere the command can be enabled but does
						// nothing. Selected Face_Any faces are confirmed to the person of the
						// first of them, and ToList fixes that set before confirming.
						if (IsFaceDetailView)
						{
                            var faceItems = SelectedFaceItems.OfType<FaceItemViewModel>()
                                                             .Where(item => item.FaceKind == FaceState.Face_Any).ToList();
							var faceItem = faceItems.FirstOrDefault();
							if (faceItem != null)
							{
								ConfirmFaces(faceItems, faceItem.PersonKey);
							}
						}
					}
				};
			}
		}
		#endregion
	}
}
