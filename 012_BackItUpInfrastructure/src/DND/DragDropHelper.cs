/*
 * Implements drag and drop between WPF ItemsControls through attached properties. Setting
 * IsDragSource or IsDropTarget on an element hooks its mouse and drag events to handlers on one
 * shared static instance, so all drag state lives in that single object's fields. A press on a
 * source item records the items control, the item container, the top window and the click point.
 * Once the mouse has moved far enough, the selected items are put in source order and passed to
 * DoDragDrop, and after that call returns the window hooks, adorners and scroll animation are torn
 * down. On the target side, drag enter picks an insertion processor from the target type, asks an
 * IDropTarget found through data contexts whether the drop is allowed, and drives a dragged-item
 * adorner and an auto-scroll storyboard; the drop itself goes to IDropTarget.Drop with the
 * insertion index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using BackItUp.Infrastructure.Converters;
using Utilities.Common;

namespace BackItUp.Infrastructure.DND
{
	/// <summary>
	/// Event handlers are always attached through the static Instance, so every drag source and
	/// drop target shares these fields.
	/// </summary>
	public class DragDropHelper
	{
		/// <summary>
		/// Created lazily by ShowDraggedAdorner and null while no drag visual is shown;
		/// RemoveDraggedAdorner detaches it and resets it to null.
		/// </summary>
		private DraggedAdorner draggedAdorner;
		/// <summary>
		/// Root element found on press. It serves as the coordinate space for the movement
		/// threshold, and it gets AllowDrop and extra drag handlers for the duration of a drag.
		/// </summary>
		private UIElement topWindow;
		/// <summary>
		/// Timestamp of the last press that armed drag tracking. It is not updated on presses
		/// treated as double clicks, so the interval is always measured from an arming press.
		/// </summary>
		private int? lastClickTime;
		/// <summary>
		/// Press position relative to topWindow, compared against later move positions in the same
		/// coordinate space.
		/// </summary>
		private Point initialMouseClickPosition;

		private static DragDropHelper Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Created when the type initializes; every subscription below goes to this one object.
		/// </summary>
		private static DragDropHelper instance = new DragDropHelper();

		public static readonly DependencyProperty IsDragSourceProperty =
			DependencyProperty.RegisterAttached("IsDragSource",
											    typeof(bool), typeof(DragDropHelper),
											    new UIPropertyMetadata(false, IsDragSourceChanged));

		public static bool GetIsDragSource(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			return (bool)obj.GetValue(IsDragSourceProperty);
		}

		public static void SetIsDragSource(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			obj.SetValue(IsDragSourceProperty, value);
		}

		/// <summary>
		/// Only ItemsControl elements are hooked; the value is ignored on other elements. WPF calls
		/// this only when the value actually changes, so repeated sets of true do not subscribe
		/// twice.
		/// </summary>
		private static void IsDragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is ItemsControl sourceElement)
			{
				if (e.NewValue.Equals(true))
				{
					// The preview handlers run before the control's own mouse handling, which lets
					// them mark a press handled and keep a multi-selection from collapsing.
					sourceElement.MouseLeftButtonDown += Instance.DragSource_MouseLeftButtonDown;
					sourceElement.PreviewMouseLeftButtonDown += Instance.DragSource_PreviewMouseLeftButtonDown;
					sourceElement.PreviewMouseLeftButtonUp += Instance.DragSource_PreviewMouseLeftButtonUp;
					sourceElement.PreviewMouseMove += Instance.DragSource_PreviewMouseMove;
				}
				else
				{
					sourceElement.MouseLeftButtonDown -= Instance.DragSource_MouseLeftButtonDown;
					sourceElement.PreviewMouseLeftButtonDown -= Instance.DragSource_PreviewMouseLeftButtonDown;
					sourceElement.PreviewMouseLeftButtonUp -= Instance.DragSource_PreviewMouseLeftButtonUp;
					sourceElement.PreviewMouseMove -= Instance.DragSource_PreviewMouseMove;
				}
			}
		}

		/// <summary>
		///  These values mean this ItemsControl can be a target.
		///  Simple          -> No insertion visualizing and no autoscroll are used
		///  ShowPosition    -> Only insertion positions will be displayed
		///  ShowContent     -> In this mode the item that would be inserted is displayed.
		///                     This mode is for synchronized reorderable ItemControls.
		/// </summary>
		[TypeConverter(typeof(EnumValueConverter<TargetType>))]
		public static readonly DependencyProperty IsDropTargetProperty =
			DependencyProperty.RegisterAttached("IsDropTarget",
											    typeof(TargetType), typeof(DragDropHelper),
											    new UIPropertyMetadata(TargetType.None, IsDropTargetChanged));

		public static TargetType GetIsDropTarget(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			return (TargetType)obj.GetValue(IsDropTargetProperty);
		}

		public static void SetIsDropTarget(DependencyObject obj, TargetType value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			obj.SetValue(IsDropTargetProperty, value);
		}

		/// <summary>
		/// Any FrameworkElement can be a target. Types other than Simple, Explicit and External
		/// need an ItemsControl, because the insertion processors and selection code work on
		/// targetItemsControl.
		/// </summary>
		private static void IsDropTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			FrameworkElement targetElement = obj as FrameworkElement;

			if (!(targetElement is ItemsControl))
			{
				// Trace.Assert only reports the failure and then continues, so the handlers below
				// are attached either way.
				Trace.Assert(e.NewValue.Equals(TargetType.Simple) ||
							 e.NewValue.Equals(TargetType.Explicit) ||
							 e.NewValue.Equals(TargetType.External),
							 string.Format(CultureInfo.InvariantCulture, "Type {0} requires an ItemsControl as target", e.NewValue.ToString()));
			}

			if (targetElement != null)
			{
				// None turns AllowDrop off and detaches every handler; any other value turns
				// AllowDrop on and attaches them.
				if (e.NewValue.Equals(TargetType.None))
				{
					targetElement.AllowDrop = false;
					targetElement.PreviewDrop -= Instance.DropTarget_PreviewDrop;
					targetElement.PreviewDragEnter -= Instance.DropTarget_PreviewDragEnter;
					targetElement.DragEnter -= Instance.DropTarget_DragEnter;
					targetElement.PreviewDragOver -= Instance.DropTarget_PreviewDragOver;
					targetElement.PreviewDragLeave -= Instance.DropTarget_PreviewDragLeave;
				}
				else
				{
					targetElement.AllowDrop = true;
					targetElement.PreviewDrop += Instance.DropTarget_PreviewDrop;
					targetElement.PreviewDragEnter += Instance.DropTarget_PreviewDragEnter;
					targetElement.DragEnter += Instance.DropTarget_DragEnter;
					targetElement.PreviewDragOver += Instance.DropTarget_PreviewDragOver;
					targetElement.PreviewDragLeave += Instance.DropTarget_PreviewDragLeave;
				}
			}
		}

		/// <summary>
		/// Maps the target type to an insertion processor: Scrollable gets ScrollableInsertion,
		/// ShowPosition and ShowContent both get AdornedInsertion with different adorner factories,
		/// and every other value gets SimpleInsertion. All of these are assigned to a
		/// SimpleInsertion field, so they share its members.
		/// </summary>
		private void CreateInsertionProcessor(TargetType targetType)
		{
			if (targetType == TargetType.Scrollable)
			{
				insertionProcessor = new ScrollableInsertion();
			}
			else if (targetType == TargetType.ShowPosition)
			{
				insertionProcessor = new AdornedInsertion(InsertionAdorner.Create);
			}
			else if (targetType == TargetType.ShowContent)
			{
				insertionProcessor = new AdornedInsertion(InsertionAdornerContent.Create);
			}
			else
			{
				insertionProcessor = new SimpleInsertion();
			}
		}

		/// <summary>
		///		Template that should be used when visualizing a dragging.
		///		Should contain only one element.
		/// </summary>
		public static readonly DependencyProperty DragDropTemplateProperty =
			DependencyProperty.RegisterAttached("DragDropTemplate",
											    typeof(DataTemplate),
											    typeof(DragDropHelper),
											    new UIPropertyMetadata(null));

		public static DataTemplate GetDragDropTemplate(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			return (DataTemplate)obj.GetValue(DragDropTemplateProperty);
		}

		public static void SetDragDropTemplate(DependencyObject obj, DataTemplate value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			obj.SetValue(DragDropTemplateProperty, value);
		}

		/// <summary>
		///		Blocks drag even if a parent item container is selected.
		/// </summary>
		public static readonly DependencyProperty IsDraggingBlockedProperty =
			DependencyProperty.RegisterAttached("IsDraggingBlocked",
											    typeof(bool),
											    typeof(DragDropHelper),
											    new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

		/// <summary>
		/// Registered with Inherits, so setting it on a container blocks presses on all of its
		/// descendants; the preview press handler reads it from e.OriginalSource.
		/// </summary>
		public static bool GetIsDraggingBlocked(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			return (bool)obj.GetValue(IsDraggingBlockedProperty);
		}

		public static void SetIsDraggingBlocked(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			obj.SetValue(IsDraggingBlockedProperty, value);
		}

		/// <summary>
		/// No metadata is given, so the default is false and the value is not inherited;
		/// MouseLeftButtonDown proceeds only when the element under the pointer has it set to true.
		/// </summary>
		public static readonly DependencyProperty IsValidDragSourceProperty =
			DependencyProperty.RegisterAttached("IsValidDragSource",
											    typeof(bool),
											    typeof(DragDropHelper));

		public static bool GetIsValidDragSource(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			return (bool)obj.GetValue(IsValidDragSourceProperty);
		}

		public static void SetIsValidDragSource(DependencyObject obj, bool value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			obj.SetValue(IsValidDragSourceProperty, value);
		}

		/// <summary>
		/// None means unset; the GetOrientation overload below then guesses the orientation from
		/// the item panel.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.RegisterAttached("Orientation",
												typeof(DragDropOrientations),
												typeof(DragDropHelper),
												new UIPropertyMetadata(DragDropOrientations.None));

		public static DragDropOrientations GetOrientation(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			return (DragDropOrientations)obj.GetValue(OrientationProperty);
		}

		public static void SetOrientation(DependencyObject obj, DragDropOrientations value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			obj.SetValue(OrientationProperty, value);
		}

		/// <summary>
		///		Helper method for orientation.
		/// </summary>
		/// <param name="targetControl">
		///		Element where to find the property value.
		/// </param>
		/// <param name="itemContainer">
		///		When the value is not set this is used for guessing a good orientation.
		/// </param>
		/// <returns>
		///		The orientation to use
		/// </returns>
		public static DragDropOrientations GetOrientation(ItemsControl targetControl, DependencyObject itemContainer)
		{
			if (targetControl == null)
			{
				throw new ArgumentNullException("targetControl");
			}

			// Reads the value directly from the target control; it is not inherited.
			DragDropOrientations targetOrientation = (DragDropOrientations)targetControl.GetValue(OrientationProperty);

			// When unset, the default is BothVertical, and the visual parent of itemContainer is
			// inspected. That parent must be a Panel in this case, and any panel with an
			// Orientation property set to Horizontal yields BothHorizontal. Panels without such a
			// property stay vertical.
			if (targetOrientation == DragDropOrientations.None)
			{
				targetOrientation = DragDropOrientations.BothVertical;

				Panel stackPanel = VisualTreeHelper.GetParent(itemContainer) as Panel;
				// Reflection lets any panel type with a public Orientation property count, not
				// only StackPanel. The cast below expects that property to be of type Orientation.
				System.Reflection.PropertyInfo orientationProp = stackPanel.GetType().GetProperty("Orientation");

				if (orientationProp != null && (Orientation)orientationProp.GetValue(stackPanel, null) == Orientation.Horizontal)
				{
					targetOrientation = DragDropOrientations.BothHorizontal;
				}
			}

			return targetOrientation;
		}

		public static readonly DependencyProperty AutoScrollVelocityProperty =
			DependencyProperty.RegisterAttached("AutoScrollVelocity",
												typeof(Point),
												typeof(DragDropHelper),
												new UIPropertyMetadata(new Point(1, 1)));

		public static Point GetAutoScrollVelocity(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			return (Point)obj.GetValue(AutoScrollVelocityProperty);
		}

		public static void SetAutoScrollVelocity(DependencyObject obj, Point value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			obj.SetValue(AutoScrollVelocityProperty, value);
		}

		/// <summary>
		/// While Ctrl or Shift is held, the drag handlers step aside so the control's normal
		/// multi-select clicks work.
		/// </summary>
		private static bool SelectionModifyersKeysAreUsed() => (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0;

		/// <summary>
		/// This is the bubbling counterpart of the preview handler and runs after it. It covers the
		/// case where the press was not on an item container but the items control was recorded,
		/// taking the current selection as the drag candidate.
		/// </summary>
		private void DragSource_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			//if the mouse is down on an already selected item the itemscontrol doesn't send a SelectionChanged event. Therefore a visual selection always means "main" selection.

			if (SelectionModifyersKeysAreUsed() || !GetIsValidDragSource((DependencyObject)e.OriginalSource))
			{
				return;
			}

			//If the mouse is down on an already selected item causes the ItemsControl to clear the multi-selection, store that in the direct click case
			if (sourceItemContainer == null && sourceItemsControl != null)
			{
				// ListBox.SelectedItemsProperty is read through GetValue; on elements where it has
				// no value this yields null, and selectedSourceItems is left unchanged.
				IList selectedItemsBinding = sourceItemsControl.GetValue(ListBox.SelectedItemsProperty) as IList;

				if (selectedItemsBinding != null)
				{
					selectedSourceItems = selectedItemsBinding;
				}
			}
		}

		/// <summary>
		/// Non-null means a drag is armed. PreviewMouseMove starts a drag only while it is set, and
		/// a new press, the button release and the end of a drag all clear it.
		/// </summary>
		private IList selectedSourceItems = null;
		/// <summary>
		/// Set on press and cleared after a drag. It is null during drags that come from outside
		/// this helper, which ShowDraggedAdorner, GetDragDropEffects and PreviewDragLeave rely on.
		/// </summary>
		private ItemsControl sourceItemsControl = null;
		/// <summary>
		/// The item container under the press, or null when the press hit empty space in the
		/// control.
		/// </summary>
		private FrameworkElement sourceItemContainer;

		private void DragSource_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Disarms first, so items from an earlier press never carry over into this one.
			selectedSourceItems = null;

			if (SelectionModifyersKeysAreUsed() || GetIsDraggingBlocked((DependencyObject)e.OriginalSource))
			{
				return;
			}

			// Emulates double-click detection. For example, with a system double-click time of 500
			// ms, a press at 10300 after an arming press at 10000 gives 300 < 500, so
			// MouseDoubleClick is raised on the clicked element and no drag is armed.
			if (lastClickTime != null && e.Timestamp - lastClickTime.Value < WinAPI.GetDoubleClickTime())
			{
				MouseButtonEventArgs doubleClickEvent = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton, e.StylusDevice)
				{
					RoutedEvent = Control.MouseDoubleClickEvent
				};

				(e.OriginalSource as UIElement).RaiseEvent(doubleClickEvent);
			}
			else
			{
				// Arms tracking: records the time, the source control, the coordinate root, the
				// start point and the container that was hit.
				lastClickTime = e.Timestamp;
				sourceItemsControl = (ItemsControl)sender;
				topWindow = (UIElement)DragDropUtilities.FindTopAncestor(sourceItemsControl);
				initialMouseClickPosition = e.GetPosition(topWindow);
				sourceItemContainer = DragDropUtilities.GetItemContainer(sourceItemsControl, e.OriginalSource as DependencyObject);

				if (sourceItemContainer != null)
				{
					IList selectedItemsBinding = sourceItemsControl.GetValue(ListBox.SelectedItemsProperty) as IList;

					// Pressing an item that is already part of a selection of two or more is
					// marked handled so the control keeps the whole selection for dragging. If no
					// drag follows, PreviewMouseLeftButtonUp emulates the selection change
					// instead.
					if (selectedItemsBinding != null && selectedItemsBinding.Count > 1 && Selector.GetIsSelected(sourceItemContainer))
					{
						// Block multiselection from collapsing when raising MouseLeftButtonUp event.
						e.Handled = true;
					}

					// May be null for controls without a SelectedItems value, in which case no
					// drag is armed.
					selectedSourceItems = selectedItemsBinding;
				}
			}
		}

		private void DragSource_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			// Requires an armed press and a movement past the IsMovementBigEnough threshold, both
			// measured in topWindow coordinates.
			if (selectedSourceItems != null && DragDropUtilities.IsMovementBigEnough(initialMouseClickPosition, e.GetPosition(topWindow)))
			{
				// Order the selected items in the same order they have in the source items control.
				IList unorderedSelectedSourceItems = selectedSourceItems;
				// Rebuilds the list in Items order, so dragged items keep their visual order
				// whatever order they were clicked in. For example, with Items A, B, C and C
				// clicked before A, the list becomes A, C.
				selectedSourceItems = new List<object>(unorderedSelectedSourceItems.Count);

				foreach (object item in sourceItemsControl.Items)
				{
					if (unorderedSelectedSourceItems.Contains(item))
					{
						selectedSourceItems.Add(item);
					}
				}

				IList dragSourceItems = null;

				// A data context implementing IDragSource supplies the payload itself. The
				// reordered selection is still what the drag adorner shows.
				if (sourceItemsControl.DataContext is IDragSource dragSource)
				{
					dragSourceItems = dragSource.Items;
				}

				// The payload is stored under the DragDropHelper type as its format.
				DataObject data = new DataObject(typeof(DragDropHelper), dragSourceItems ?? selectedSourceItems);
				// Making the root accept drops lets the TopWindow_ handlers run over areas outside
				// drop targets, where they show the None effect and keep the adorner following the
				// pointer. The previous value is restored afterwards.
				bool previousValue = topWindow.AllowDrop;
				topWindow.AllowDrop = true;
				topWindow.DragEnter += TopWindow_DragEnter;
				topWindow.DragOver += TopWindow_DragOver;
				topWindow.DragLeave += TopWindow_DragLeave;

				// InitScrollAnimation adds both animations to the storyboard and
				// StopScrollAnimation removes them, so these two calls must bracket each
				// DoDragDrop.
				InitScrollAnimation();

				//These Effects values determine which symbol is shown during dragging
				try
				{
					// DoDragDrop does not return until the drop completes or is cancelled, and all
					// drop target handlers run during this call. Only ArgumentNullException is
					// caught and logged here.
					DragDrop.DoDragDrop((DependencyObject)sender, data, DragDropEffects.Copy | DragDropEffects.Move);
				}
                catch (ArgumentNullException ae)
                {
                    NLogger.LogHelper.UILogger.Info("DragSource_PreviewMouseMove",ae);
                }

				// Cleanup runs after the drag ends, whatever the outcome.
				RemoveDraggedAdorner();
				StopScrollAnimation();
				topWindow.AllowDrop = previousValue;
				topWindow.DragEnter -= TopWindow_DragEnter;
				topWindow.DragOver -= TopWindow_DragOver;
				topWindow.DragLeave -= TopWindow_DragLeave;
				// Disarming stops further moves from starting another drag. Marking the move
				// handled keeps the control from also processing it.
				selectedSourceItems = null;
				sourceItemsControl = null;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Runs only when an armed press held two or more selected items. After a completed drag
		/// selectedSourceItems is already null, so this path is only reached when no drag happened.
		/// </summary>
		private void DragSource_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			try
			{
				if (selectedSourceItems == null || selectedSourceItems.Count < 2)
				{
					return;
				}

				// Without modifiers and with a press on a container of a control that has
				// SelectedItems, this performs the selection change that the handled press
				// suppressed.
				if (!SelectionModifyersKeysAreUsed() && sourceItemContainer != null && sourceItemsControl != null && sourceItemsControl.GetValue(ListBox.SelectedItemsProperty) is IList)
				{
					// Emulate made selection change.
					if (PresentationSource.FromVisual(sourceItemContainer) != null)
					{
						// A synthetic Space key press on the container lets the control's own
						// keyboard handling update the selection. The PresentationSource check
						// above skips containers that are no longer connected to a presentation
						// source.
						KeyEventArgs simulatedKeyEventArgs = new KeyEventArgs(
							Keyboard.PrimaryDevice,
							PresentationSource.FromVisual(sourceItemContainer),
							0,
							Key.Space) { RoutedEvent = Keyboard.KeyDownEvent };

						sourceItemContainer.RaiseEvent(simulatedKeyEventArgs);
					}
				}
			}
			finally
			{
				// The finally block disarms the press whether or not the selection was emulated.
				selectedSourceItems = null;
			}
		}

		/// <summary>
		/// Move is chosen only for an internal drag whose source and target are the same control
		/// with Ctrl not held; Ctrl turns it into Copy, and every other case is Copy. For example,
		/// reordering inside one ListBox gives Move, while dropping into another list gives Copy.
		/// </summary>
		private DragDropEffects GetDragDropEffects(DragEventArgs e)
		{
			return
				DragDropExtensions.IsDragSourceInternal(e) && sourceItemsControl == targetItemsControl ?
					(Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control ?
						DragDropEffects.Copy :
						DragDropEffects.Move
					:
					DragDropEffects.Copy;
		}

		/// <summary>
		/// Walks up the visual parents from the hit element and returns the first FrameworkElement
		/// whose DataContext is an IDropTarget. The walk stops before reaching sender, so the
		/// target's own DataContext is never examined; the Explicit type reads it directly instead.
		/// </summary>
		private static IDropTarget TryFindDropTarget(DependencyObject item, object sender)
		{
			for (; item != null && item != sender; item = VisualTreeHelper.GetParent(item))
			{
				if (item is FrameworkElement itemElement)
				{
					IDropTarget dropTarget = itemElement.DataContext as IDropTarget;

					if (dropTarget != null)
					{
						return dropTarget;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// The starting element itself is tested first, then each visual ancestor up to the root;
		/// null when none matches.
		/// </summary>
		private static T TryFindParent<T>(DependencyObject item) where T : FrameworkElement
		{
			for (; item != null; item = VisualTreeHelper.GetParent(item))
			{
				T element = item as T;

				if (element != null)
				{
					return element;
				}
			}

			return default(T);
		}

		/// <summary>
		/// Set on drag enter when the target is an ItemsControl and cleared on leave.
		/// </summary>
		private ItemsControl targetItemsControl = null;
		/// <summary>
		/// The element most recently entered. Because preview drag events tunnel from outer to
		/// inner, after an enter it holds the innermost drop target under the pointer.
		/// </summary>
		private FrameworkElement targetElement;
		/// <summary>
		/// The value -1 means no selection is pending; targetItemsControl_LayoutUpdated consumes
		/// the pending value and resets it along with both counts.
		/// </summary>
		private int indexToSelect = -1;
		private int itemsCountBeforeDropOperation = -1;
		private int supposedItemsCountAfterDropOperation = -1;
		private IList itemsToSelect;
		/// <summary>
		/// Decided once on drag enter and reused by every drag-over until the next enter.
		/// </summary>
		private bool canDrop;

		private void DropTarget_PreviewDrop(object sender, DragEventArgs e)
		{
			NLogger.LogHelper.UILogger.Debug("DropTarget_PreviewDrop");
			// Outer drop targets receive the tunnelling event first and return here, so only the
			// innermost entered target handles the drop.
			if (targetElement != sender)
			{
				return;
			}

			// Both adorners are removed before Drop runs, so they are gone whether or not a drop
			// target is found.
			RemoveDraggedAdorner();
			insertionProcessor.RemoveAdorner();

			// When no visual is hit at the drop point, the drop is ignored.
			HitTestResult hit = VisualTreeHelper.HitTest(targetElement, e.GetPosition(targetElement));

			if (hit != null)
			{
				// Explicit targets use their own DataContext; all other types search upward from
				// the visual that was hit.
				IDropTarget dropTarget = GetIsDropTarget(targetElement) == TargetType.Explicit ?
											 targetElement.DataContext as IDropTarget :
											 TryFindDropTarget(hit.VisualHit, sender);

				if (dropTarget != null)
				{
					// The value -1 is passed when the insertion processor reports no index.
					int insertIndex = -1;

					if (insertionProcessor.InsertionIndex != null)
					{
						insertIndex = insertionProcessor.InsertionIndex.Value;
					}

					// Effects are set before Drop so the drop target can see whether Copy or Move
					// was chosen.
					e.Effects = GetDragDropEffects(e);
					dropTarget.Drop(e, insertIndex);
				}
			}
		}

		private void DropTarget_PreviewDragEnter(object sender, DragEventArgs e)
		{
            NLogger.LogHelper.UILogger.Debug("DropTarget_PreviewDragEnter");
			targetElement = (FrameworkElement)sender;
			// This is null for non-ItemsControl targets, which then skip the layout hook and
			// selection updates.
			targetItemsControl = sender as ItemsControl;

			//if target is a control we have to wait for the layout update, otherwise bindings are not updated
			if (targetItemsControl != null)
			{
				targetItemsControl.LayoutUpdated += targetItemsControl_LayoutUpdated;
			}

			// Without data, the method returns before a new insertion processor is created,
			// leaving the previous processor and the previous canDrop value in place.
			if (e.Data == null)
			{
				return;
			}

			// A fresh processor is created on every enter, replacing the one from the previous
			// target.
			Instance.CreateInsertionProcessor(GetIsDropTarget(targetElement));

			HitTestResult hit = VisualTreeHelper.HitTest(targetElement, e.GetPosition(targetElement));

			// When nothing is hit, canDrop also keeps its previous value.
			if (hit != null && hit.VisualHit != null)
			{
				// Expand the drop target node when it has childs.
				TreeViewItem droptargetNode = TryFindParent<TreeViewItem>(hit.VisualHit);

				// A collapsed tree node with children expands when a drag enters it, so its
				// children become visible and can be dropped onto.
				if (droptargetNode != null && !droptargetNode.IsExpanded && droptargetNode.Items.Count > 0)
				{
					droptargetNode.IsExpanded = true;
				}

				TargetType targetType = (TargetType)targetElement.GetValue(IsDropTargetProperty);

				IDropTarget dropTarget = targetType != TargetType.Explicit ?
											 TryFindDropTarget(hit.VisualHit, sender) :
											 targetElement.DataContext as IDropTarget;

				// External targets accept every drag without consulting an IDropTarget.
				if (targetType == TargetType.External)
				{
					e.Effects = GetDragDropEffects(e);
					canDrop = true;
				}
				else if (dropTarget != null)
				{
					int insertIndex = -1;

					if (insertionProcessor.InsertionIndex != null)
					{
						insertIndex = insertionProcessor.InsertionIndex.Value;
					}

					e.Effects = GetDragDropEffects(e);
					// The result of CanDrop holds for the whole time the pointer stays over this
					// target, because drag-over does not ask again.
					canDrop = dropTarget.CanDrop(e, insertIndex);
				}
				else
				{
					canDrop = false;
				}
			}

			// When the drop is accepted, the dragged adorner is shown, auto-scroll speed is taken
			// from the processor, and the insertion marker appears; otherwise the cursor shows
			// None.
			if (canDrop)
			{
				ShowDraggedAdorner(e);

				Vector autoScrollVelocity = insertionProcessor.PrepareAutoScrolling(e, targetItemsControl);
				SetScrollVelocity(autoScrollVelocity, e);

				insertionProcessor.ShowAdorner();
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}
		}

		private void DropTarget_DragEnter(object sender, DragEventArgs e)
		{
			// Marking the bubbling event handled keeps it from reaching outer handlers such as
			// TopWindow_DragEnter.
			e.Handled = true;
		}

		private void DropTarget_PreviewDragOver(object sender, DragEventArgs e)
		{
			// The dragged adorner follows the pointer even while the drop is refused.
			ShowDraggedAdorner(e);

			if (canDrop)
			{
				e.Effects = GetDragDropEffects(e);

				Vector autoScrollVelocity = insertionProcessor.PrepareAutoScrolling(e, targetItemsControl);
				SetScrollVelocity(autoScrollVelocity, e);

				insertionProcessor.UpdateAdornerPosition();
			}
			else
			{
				e.Effects = DragDropEffects.None;
			}

			// The preview and bubbling drag-over events share one argument object, so handling it
			// here also keeps TopWindow_DragOver from overriding the effect.
			e.Handled = true;
		}

		private void DropTarget_PreviewDragLeave(object sender, DragEventArgs e)
		{
			// Unhooks the layout handler attached on enter and clears the target control.
			if (targetItemsControl != null)
			{
				targetItemsControl.LayoutUpdated -= targetItemsControl_LayoutUpdated;
				targetItemsControl = null;
			}

			insertionProcessor.RemoveAdorner();

			// Remove dragged adorner when the cursor is leaving internal while drag is from external.
			if (sourceItemsControl == null)
			{
				// The adorner of an internal drag sits on the source control and stays visible
				// between targets. Only for drags from outside, where sourceItemsControl is null,
				// does it go when the pointer leaves.
				RemoveDraggedAdorner();
			}
		}

		/// <summary>
		/// Applies a pending selection after layout has updated, when containers for new items
		/// exist. With single selection, or when the expected count is unknown (-1), it sets
		/// SelectedIndex; otherwise it replaces the selection with the range of added items.
		/// </summary>
		private void targetItemsControl_LayoutUpdated(object sender, EventArgs e)
		{

			if (indexToSelect != -1)
			{
				IList selectedItemsBinding = targetItemsControl.GetValue(ListBox.SelectedItemsProperty) as IList;

				if (selectedItemsBinding != null)
				{
					// CtrlDown doesn't matter if we can only select one.
					if ((SelectionMode)targetItemsControl.GetValue(ListBox.SelectionModeProperty) == SelectionMode.Single || supposedItemsCountAfterDropOperation == -1)
					{
						targetItemsControl.SetValue(Selector.SelectedIndexProperty, indexToSelect);
					}
					else
					{
						if (0 < selectedItemsBinding.Count)
						{
							selectedItemsBinding.Clear();
						}

						if (targetItemsControl.HasItems)
						{
							// For example, with 5 items before the drop, 8 expected and 8 present,
							// 3 items are selected starting at indexToSelect; with only 7 present,
							// min(7, 8) - 5 gives 2.
							int addedItemsCount = Math.Min(targetItemsControl.Items.Count, supposedItemsCountAfterDropOperation) - itemsCountBeforeDropOperation;

							// At least one item is always selected, even when the count did not
							// grow, as happens with a move within the same list.
							if (addedItemsCount <= 1)
							{
								addedItemsCount = 1;
							}

							for (int i = indexToSelect; i < indexToSelect + addedItemsCount; i++)
							{
								// Stops at the end of Items so a range near the end cannot index
								// past it.
								if (targetItemsControl.Items.Count <= i)
								{
									break;
								}

								selectedItemsBinding.Add(targetItemsControl.Items[i]);
							}
						}
					}
				}
				else
				{
					// Controls without SelectedItems get a synthetic Space key press on the
					// container at that index. If the container has not been generated, nothing is
					// selected.
					UIElement itemContainer = targetItemsControl.ItemContainerGenerator.ContainerFromIndex(indexToSelect) as UIElement;

					if (itemContainer != null)
					{
						KeyEventArgs simulatedKeyEventArgs = new KeyEventArgs(
							Keyboard.PrimaryDevice,
							PresentationSource.FromVisual(itemContainer),
							0,
							Key.Space) { RoutedEvent = Keyboard.KeyDownEvent };

						itemContainer.RaiseEvent(simulatedKeyEventArgs);
					}
				}

				// Resetting to -1 stops later layout passes from applying the selection again.
				indexToSelect = -1;
				itemsCountBeforeDropOperation = -1;
				supposedItemsCountAfterDropOperation = -1;
			}

			// Multi-select items for sortable collections i.e. when it's drag source.
			if (itemsToSelect != null)
			{
				// Items are added to the source control's selection without clearing it first, and
				// sourceItemsControl must still be set when itemsToSelect is non-null.
				IList selectedItemsBinding = sourceItemsControl.GetValue(ListBox.SelectedItemsProperty) as IList;

				if (selectedItemsBinding != null)
				{
					foreach (object item in itemsToSelect)
					{
						selectedItemsBinding.Add(item);
					}
				}

				itemsToSelect = null;
			}
		}

		/// <summary>
		/// Over areas outside any drop target, this shows the None effect and keeps the drag
		/// adorner moving with the pointer.
		/// </summary>
		private void TopWindow_DragEnter(object sender, DragEventArgs e)
		{
			if (!IsChildOfDropTarget(e.OriginalSource))
			{
				e.Effects = DragDropEffects.None;
				ShowDraggedAdorner(e);
				e.Handled = true;
			}
		}

		private void TopWindow_DragOver(object sender, DragEventArgs e)
		{
			if (!IsChildOfDropTarget(e.OriginalSource))
			{
				e.Effects = DragDropEffects.None;
				ShowDraggedAdorner(e);
				e.Handled = true;
			}
		}

		/// <summary>
		/// The adorner is removed only when the leave happens outside a drop target.
		/// </summary>
		private void TopWindow_DragLeave(object sender, DragEventArgs e)
		{
			if (!IsChildOfDropTarget(e.OriginalSource))
			{
				RemoveDraggedAdorner();
				e.Handled = true;
			}
		}

		/// <summary>
		/// The check starts at the parent of the original source, so the source element itself is
		/// not tested. Any ancestor whose IsDropTarget is not None counts, and sources that are not
		/// a DependencyObject are treated as outside.
		/// </summary>
		private static bool IsChildOfDropTarget(object originalSource)
		{
			DependencyObject depObj = originalSource as DependencyObject;
			if (depObj != null)
			{
				while ((depObj = VisualTreeHelper.GetParent(depObj)) != null)
				{
					if ((TargetType)depObj.GetValue(IsDropTargetProperty) != TargetType.None)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void ShowDraggedAdorner(DragEventArgs e)
		{
			// The adorner is created at most once per drag. It needs a selection to show and a
			// DragDropTemplate on the adorned element, which is the source control when known and
			// otherwise the current target.
			if (draggedAdorner == null)
			{
				FrameworkElement adornedElement = (sourceItemsControl != null) ? sourceItemsControl : targetElement;

				if (adornedElement != null)
				{
					AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);

					if (selectedSourceItems != null)
					{
						DataTemplate dragTemplate = GetDragDropTemplate(adornedElement);

						if (dragTemplate != null)
						{
							draggedAdorner = new DraggedAdorner(selectedSourceItems, dragTemplate, adornedElement, adornerLayer);
						}
					}
				}
			}

			if (draggedAdorner != null)
			{
				// Every call moves the adorner to the pointer position relative to the element it
				// adorns.
				Point positionOnAdornedElement = e.GetPosition(draggedAdorner.AdornedElement);
				draggedAdorner.SetPosition(positionOnAdornedElement.X, positionOnAdornedElement.Y);
			}
		}

		/// <summary>
		/// Calling this more than once is harmless, because it does nothing once the field is null.
		/// </summary>
		private void RemoveDraggedAdorner()
		{
			if (draggedAdorner != null)
			{
				draggedAdorner.Detach();
				draggedAdorner = null;
			}
		}

		/// <summary>
		/// Starts as a SimpleInsertion so calls made before any drag enter have a processor; each
		/// drag enter replaces it.
		/// </summary>
		private SimpleInsertion insertionProcessor = new SimpleInsertion();

		/// <summary>
		/// The storyboard animates this attached property on the scroller, and each change is
		/// forwarded to that object's IScrollInfo. Objects without IScrollInfo only trigger a
		/// warning.
		/// </summary>
		private static void OnHorizontalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is IScrollInfo scrollProxy)
			{
				scrollProxy.SetHorizontalOffset((double)e.NewValue);
			}
			else
			{
				Trace.TraceWarning("Could not get IScrollInfo for Drag n Drop");
			}
		}

		public static readonly DependencyProperty HorizontalOffsetProperty =
			DependencyProperty.RegisterAttached("HorizontalOffset",
												typeof(double),
												typeof(DragDropHelper),
												new PropertyMetadata(0.0, OnHorizontalOffsetChanged));

		public static double GetHorizontalOffset(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			return (double)obj.GetValue(HorizontalOffsetProperty);
		}

		public static void SetHorizontalOffset(DependencyObject obj, double value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			obj.SetValue(HorizontalOffsetProperty, value);
		}

		/// <summary>
		/// This is the vertical counterpart of OnHorizontalOffsetChanged and is driven by
		/// scrollVerticalAnimation.
		/// </summary>
		private static void OnVerticalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is IScrollInfo scrollInfo)
			{
				scrollInfo.SetVerticalOffset((double)e.NewValue);
			}
			else
			{
				Trace.TraceWarning("Could not get IScrollInfo for Drag n Drop");
			}
		}

		public static readonly DependencyProperty VerticalOffsetProperty =
			DependencyProperty.RegisterAttached("VerticalOffset",
												typeof(double),
												typeof(DragDropHelper),
												new PropertyMetadata(0.0, OnVerticalOffsetChanged));

		public static double GetVerticalOffset(DependencyObject obj)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			return (double)obj.GetValue(VerticalOffsetProperty);
		}

		public static void SetVerticalOffset(DependencyObject obj, double value)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}

			obj.SetValue(VerticalOffsetProperty, value);
		}

		/// <summary>
		/// The velocity currently being animated; zero means no scrolling. It is compared with each
		/// new request so a running animation is not restarted needlessly.
		/// </summary>
		private Vector scrollVelocity;
		/// <summary>
		/// Visual parent of an item container, used as the animation target; it keeps its value
		/// after the drag ends.
		/// </summary>
		private DependencyObject scroller;

		/// <summary>
		/// Turns a velocity into a timed animation toward the far end of the scroll range. Only one
		/// axis is animated, and X wins when both components are nonzero.
		/// </summary>
		private void SetScrollVelocity(Vector velocity, DragEventArgs e)
		{
			if (velocity.Length == 0)
			{

				// Stop Animation if moving away from the edge.
				if (scroller is FrameworkElement)
				{
					// This stop the scroll at the current position.
					scrollStoryboard.Pause(scroller as FrameworkElement);
				}

				// Resetting to zero makes the next nonzero velocity restart the animation instead
				// of matching the old one.
				scrollVelocity = default(Vector);
				return;
			}

			// The velocity is still the same. Don't reset the animation the mouse might still be not moving.
			if (scrollVelocity.Equals(velocity))
			{
				return;
			}

			scrollVelocity = velocity;

			FrameworkElement itemContainer = null;

			itemContainer = DragDropUtilities.GetItemContainer(targetItemsControl, e.OriginalSource as DependencyObject);

			// When the pointer is not over a container, the nearest one is used so the panel can
			// still be found.
			if (itemContainer == null)
			{
				itemContainer = DragDropUtilities.GetNearestContainer(targetItemsControl, e);
			}

			if (itemContainer == null)
			{
				scrollVelocity = default(Vector);
				return;
			}

			// The panel that hosts the containers is what scrolls, so it must implement
			// IScrollInfo or scrolling is cancelled.
			scroller = VisualTreeHelper.GetParent(itemContainer);


			IScrollInfo scrollProxy = scroller as IScrollInfo;

			if (scrollProxy == null)
			{
				scrollVelocity = default(Vector);
				return;
			}

			// Calculate the destination and time of the animation.
			double velocityComponent;
			double offset;
			double destination;
			double start = 0;

			if (scrollVelocity.X != 0)
			{
				velocityComponent = scrollVelocity.X;
				offset = scrollProxy.HorizontalOffset;
				// A positive velocity heads to the last offset (extent minus viewport) and a
				// negative one heads to 0.
				destination = (velocityComponent > 0 ? scrollProxy.ExtentWidth - scrollProxy.ViewportWidth : start);
			}
			else
			{
				velocityComponent = scrollVelocity.Y;
				offset = scrollProxy.VerticalOffset;
				destination = (velocityComponent > 0 ? scrollProxy.ExtentHeight - scrollProxy.ViewportHeight : start);
			}

			// Velocity is in offset units per second. For example, extent 1000, viewport 200,
			// offset 300 and velocity 50 give destination 800 and (800 - 300) / 50 = 10 s;
			// velocity -50 gives destination 0 and (0 - 300) / -50 = 6 s.
			double time = (destination - offset) / velocityComponent;

			// Set the destination and duration value of the effective ScrollAnimation.
			if (scrollVelocity.X != 0)
			{
				// From and To are set on the axis being used, and Begin is called with
				// isControllable true so that later Pause and Stop calls on the same scroller take
				// effect.
				scrollHorizontalAnimation.Duration = TimeSpan.FromSeconds(time);
				scrollHorizontalAnimation.From = offset;
				scrollHorizontalAnimation.To = destination;
			}
			else
			{
				scrollVerticalAnimation.Duration = TimeSpan.FromSeconds(time);
				scrollVerticalAnimation.From = offset;
				scrollVerticalAnimation.To = destination;
			}

			// Start the animation. Using a Storybard is overkill because we only have one animation but we use them anyway for consistency.
			// Made a SnapshotAndReplace so we can really go backwards.
			scrollStoryboard.Begin(scroller as FrameworkElement, HandoffBehavior.SnapshotAndReplace, true);
		}

		// Use an animation for the scrolling.
		// This value just creates an Animation animating the properties of the scroller.
		// It will increment from whatever value it was, to the final value.

		DoubleAnimation scrollHorizontalAnimation = new DoubleAnimation();

		/// <summary>
		/// The two animations and the storyboard are reused across drags; only their From, To and
		/// Duration change per velocity.
		/// </summary>
		DoubleAnimation scrollVerticalAnimation = new DoubleAnimation();
		Storyboard scrollStoryboard = new Storyboard();

		/// <summary>
		/// Sets up linear animations whose final value is held by HoldEnd, and points each at its
		/// attached offset property. The target object is supplied later by Begin.
		/// </summary>
		private void InitScrollAnimation()
		{
			scrollVerticalAnimation.AccelerationRatio = 0;
			scrollVerticalAnimation.DecelerationRatio = 0;
			// Forever is only a placeholder until SetScrollVelocity sets a finite duration.
			scrollVerticalAnimation.Duration = Duration.Forever;
			scrollVerticalAnimation.FillBehavior = FillBehavior.HoldEnd;
			scrollHorizontalAnimation.AccelerationRatio = 0;
			scrollHorizontalAnimation.DecelerationRatio = 0;
			scrollHorizontalAnimation.Duration = Duration.Forever;
			scrollHorizontalAnimation.FillBehavior = FillBehavior.HoldEnd;

			Storyboard.SetTargetProperty(scrollHorizontalAnimation, new PropertyPath(HorizontalOffsetProperty));
			Storyboard.SetTargetProperty(scrollVerticalAnimation, new PropertyPath(VerticalOffsetProperty));

			scrollStoryboard.Children.Add(scrollHorizontalAnimation);
			scrollStoryboard.Children.Add(scrollVerticalAnimation);
		}

		private void StopScrollAnimation()
		{

			// When no scroller was ever found during the drag, only a warning is traced.
			if (scroller is FrameworkElement)
			{
				// This Freezes the values of the horizontal and vertical offset to the current scrolled position.
				// If we stop the Animation after that, the value will remain. When it doesn't, the value will be the value the Animation changed it to.
				SetHorizontalOffset(scroller, GetHorizontalOffset(scroller));
				SetVerticalOffset(scroller, GetVerticalOffset(scroller));

				scrollStoryboard.Stop(scroller as FrameworkElement);
			}
			else
			{
				Trace.TraceWarning("The scroller is gone before we have stopped the animation");
			}

			// Removing the children lets the next InitScrollAnimation add them again without
			// duplicates.
			scrollStoryboard.Children.Remove(scrollHorizontalAnimation);
			scrollStoryboard.Children.Remove(scrollVerticalAnimation);
			// Resetting the velocity makes the first nonzero velocity of the next drag start an
			// animation rather than match a stale one.
			scrollVelocity = default(Vector);
		}
	}
}
