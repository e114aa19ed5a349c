/*
 * Implements a movable, resizable selection frame: a Border holding a canvas with eight round
 * handles and an outline rectangle, placed on a parent canvas through Canvas.Left and Canvas.Top.
 * A press on a handle or on the one-unit border strip records lockDot in parent coordinates and
 * raises ScreenPointMouseDown. While the left button stays down, MouseMove raises DragSize. A
 * press inside the box sets isMoveAll, so MouseMove drags the whole box, clamped to boundRect and,
 * with camera restriction on, kept around the camera rectangle. SetWidth and SetHeight apply sizes
 * under the same clamps, and a button release ends both resize and move.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DorleRex.ViewModels;

namespace DorleRex.FreeFormSelection
{
  //
  //裁剪方框，可拖动八点设置方框区域
  //
  public class ScreenBox : Border
  {
    /// <summary>
    /// Which edge, corner or the interior the current press or pointer refers to; set by the press
    /// handlers and reclassified on every MouseMove.
    /// </summary>
    private RectPoint mousePoint;
    /// <summary>
    /// True from a press inside the box until the next left button release; while set, MouseMove
    /// shifts the box instead of resizing it.
    /// </summary>
    private bool isMoveAll;
    private int screen_width;
    private int screen_height;
    /// <summary>
    /// Parent element whose coordinate space is used for lockDot, moveDot, prntPoint and
    /// SelectRect; only the public constructor assigns it.
    /// </summary>
    public UIElement screen;
    /// <summary>
    /// Used to convert the minimum pixel sizes in SetWidth and SetHeight into device-independent
    /// units.
    /// </summary>
    private System.Windows.Forms.Screen currentScreen;
    /// <summary>
    /// Stays false until the first left button release, so the minimum size guard in SetWidth and
    /// SetHeight cannot block the first sizing of a new box.
    /// </summary>
    private bool isInited;
    private bool isCamera;
    private bool isAutoSelection;
    /// <summary>
    /// Area in parent coordinates that moves and resizes are clamped to; only SetBoundRect replaces
    /// it.
    /// </summary>
    private Rect boundRect;

    //
    //public 接口
    //
    public RectPoint MouseOnPoint
    {
      get
      {
        return mousePoint;
      }
    }

    /// <summary>
    /// Holds the parent-coordinate point of the press that started a resize, or (-1, -1) when none
    /// is active; setting (-1, -1) from outside stops DragSize from firing.
    /// </summary>
    public Point LockPoint
    {
      get { return lockDot; }
      set { lockDot = value; }
    }

    /// <summary>
    /// Latest pointer position in parent coordinates while the left button is down, otherwise (-1,
    /// -1).
    /// </summary>
    public Point CurrentPoint
    {
      get
      {
        return moveDot;
      }
    }

    /// <summary>
    /// Uses the set Width and Height, with the top-left corner mapped into the screen element's
    /// coordinates.
    /// </summary>
    public Rect SelectRect
    {
      get
      {
        Point pnt = this.TranslatePoint(new Point(0, 0), screen);
        Rect rect = new Rect(pnt, new Size(this.Width, this.Height));
        return rect;
      }
    }

    /// <summary>
    /// The setter refreshes handle visibility and cursors at once; when false, every press and move
    /// handler returns early.
    /// </summary>
    public bool CanResize
    {
      set {
        canResize = value;
        UpdateSelectionUI();
      }
      get { return canResize; }
    }

    public bool IsAutoSelection
    {
      set {
        isAutoSelection = value;
        UpdateSelectionUI();
      }
      get { return isAutoSelection; }
    }

    /// <summary>
    /// The private constructor runs first and does not read the fields assigned here.
    /// </summary>
    public ScreenBox(UIElement screenCanvas, int width, int height, System.Windows.Forms.Screen currentScreen, bool isSelecting, bool isCamera = false)
      : this(isSelecting, isCamera)
    {
      screen = screenCanvas;
      screen_height = height;
      screen_width = width;
      this.currentScreen = currentScreen;
    }

    private Ellipse topLeft = new Ellipse();
    private Ellipse nsTop = new Ellipse();
    private Ellipse topRight = new Ellipse();
    private Ellipse weRight = new Ellipse();
    private Ellipse botRight = new Ellipse();
    private Ellipse nsBot = new Ellipse();
    private Ellipse botLeft = new Ellipse();
    private Ellipse weLeft = new Ellipse();
    private Rectangle selectRec = new Rectangle();
    private Canvas can = new Canvas();
    /// <summary>
    /// (-1, -1) marks both points as unset; MouseMove raises DragSize only when both hold other
    /// values.
    /// </summary>
    private Point lockDot = new Point(-1, -1);
    private Point moveDot = new Point(-1, -1);
    /// <summary>
    /// Last parent-coordinate pointer position from which a whole-box move was applied.
    /// </summary>
    private Point prntPoint = new Point(0, 0);
    private bool canResize = true;

    private ScreenBox(bool isSelecting, bool isCamera)
    {
      // Assigned before CanResize is set below, because UpdateSelectionUI reads it to decide which
      // parts to show.
      this.isCamera = isCamera;
      this.Width = this.Height = 0;
      this.SizeChanged += ScreenBox_SizeChanged;
      this.Child = can;
      CanResize = true;

      // A higher index draws on top, so where handles overlap on a tiny box the later ones take
      // the click; the outline keeps the default index and stays beneath every handle.
      Panel.SetZIndex(topLeft, 1);
      Panel.SetZIndex(weLeft, 2);
      Panel.SetZIndex(botLeft, 3);
      Panel.SetZIndex(nsTop, 4);
      Panel.SetZIndex(topRight, 5);
      Panel.SetZIndex(nsBot, 6);
      Panel.SetZIndex(weRight, 7);
      Panel.SetZIndex(botRight, 8);

      Ellipse[] handles = new Ellipse[] { topLeft, nsTop, topRight, weRight, botRight, nsBot, botLeft, weLeft };
      foreach (Ellipse handle in handles)
      {
        can.Children.Add(handle);
      }

      double handleSize = 12;
      if (isCamera)
      {
        handleSize = 10;
      }
      SolidColorBrush strokeBrush = new SolidColorBrush(Colors.White);
      SolidColorBrush fillBrush = new SolidColorBrush(Color.FromRgb(245, 155, 25));
      foreach (Ellipse handle in handles)
      {
        handle.Width = handle.Height = handleSize;
        handle.StrokeThickness = 2;
        handle.StrokeLineJoin = PenLineJoin.Round;
        handle.Stroke = strokeBrush;
        handle.Fill = fillBrush;
      }
      // Each margin pushes its handle three units further outward on top of the Canvas offsets set
      // in ScreenBox_SizeChanged; a 12-unit top-left handle at offset -3 ends at -6, centred on
      // the corner.
      topLeft.Margin = new Thickness(-3, -3, 0, 0);
      nsTop.Margin = new Thickness(0, -3, 0, 0);
      topRight.Margin = new Thickness(3, -3, 0, 0);
      weRight.Margin = new Thickness(3, 0, 0, 0);
      botRight.Margin = new Thickness(3, 3, 0, 0);
      nsBot.Margin = new Thickness(0, 3, 0, 0);
      botLeft.Margin = new Thickness(-3, 3, 0, 0);
      weLeft.Margin = new Thickness(-3, 0, 0, 0);

      // Non-selecting boxes get a dashed outline, 4 on and 3 off in stroke-thickness units, the
      // same pattern SetSelectRecStyle uses.
      if (!isSelecting)
      {
        selectRec.StrokeDashArray = new DoubleCollection() { 4, 3 };
      }
      selectRec.Stroke = new SolidColorBrush(Color.FromRgb(245, 155, 25));
      selectRec.StrokeThickness = 2;
      // The outline is enlarged by one stroke on each side and pulled out by a negative margin, so
      // the 2-unit stroke lies just outside the box instead of over its content.
      if (isCamera)
      {
        selectRec.Width = this.Width + selectRec.StrokeThickness * 2;
        selectRec.Height = this.Height + selectRec.StrokeThickness * 2;
        selectRec.Margin = new Thickness(-selectRec.StrokeThickness);
      }
      else
      {
        selectRec.Width = this.Width;
        selectRec.Height = this.Height;
        selectRec.Margin = new Thickness(0);
      }
      can.Children.Add(selectRec);

      // Camera boxes keep only the four corner handles; UpdateSelectionUI does not make these edge
      // handles visible again in camera mode.
      if (isCamera)
      {
        nsTop.Visibility = Visibility.Collapsed;
        weRight.Visibility = Visibility.Collapsed;
        nsBot.Visibility = Visibility.Collapsed;
        weLeft.Visibility = Visibility.Collapsed;
      }

      this.Cursor = Cursors.SizeAll;
      // These cursor values also serve as handle kind tags: SizeRect_MouseLeftButtonDown tells
      // handles apart by them.
      topLeft.Cursor = botRight.Cursor = Cursors.SizeNWSE;
      nsTop.Cursor = nsBot.Cursor = Cursors.SizeNS;
      topRight.Cursor = botLeft.Cursor = Cursors.SizeNESW;
      weRight.Cursor = weLeft.Cursor = Cursors.SizeWE;

      foreach (Ellipse handle in handles)
      {
        handle.MouseLeftButtonDown += SizeRect_MouseLeftButtonDown;
      }
      foreach (Ellipse handle in handles)
      {
        handle.MouseLeftButtonUp += SizeRect_MouseLeftButtonUp;
      }
      // Also wired on the box so a release ends an interior move or an edge press started on the
      // box itself.
      this.MouseLeftButtonUp += SizeRect_MouseLeftButtonUp;
      this.MouseMove += ScreenBox_MouseMove;
      this.MouseLeftButtonDown += ScreenBox_MouseLeftButtonDown;
    }

    /// <summary>
    /// Set this before the user moves or resizes, since MouseMove, SetWidth and SetHeight all clamp
    /// to it.
    /// </summary>
    public void SetBoundRect(Rect rec)
    {
      boundRect = rec;
    }

    //
    //检测鼠标移动位置
    //
    void ScreenBox_MouseMove(object sender, MouseEventArgs e)
    {
      // With resizing off, cursor updates, drags, moves and the Move event are all skipped.
      if (!CanResize) {
        return;
      }
      // A point more than one unit inside every edge is the interior; on a 200 by 100 box, (0.5,
      // 50) falls in the left strip and (150, 100) in the bottom strip. The top and bottom test
      // runs first, so a corner such as (0, 0) resolves to Top.
      Point nowPoint = e.GetPosition(this);
      //检测点是否在移动区域
      if (nowPoint.Y > 1 && nowPoint.Y < this.ActualHeight && nowPoint.X > 1 && nowPoint.X < this.ActualWidth)
      {
        this.Cursor = Cursors.SizeAll;
        mousePoint = RectPoint.Middle;
      }
      else if (nowPoint.Y <= 1 || nowPoint.Y >= this.ActualHeight)
      {
        this.Cursor = Cursors.SizeNS;
      }
      else if (nowPoint.X <= 1 || nowPoint.X >= this.ActualWidth)
      {
        this.Cursor = Cursors.SizeWE;
      }
      // The cursor just chosen decides the side; inside the box the cursor is SizeAll and
      // mousePoint stays Middle.
      if (this.Cursor == Cursors.SizeNS)
      {
        if (nowPoint.Y <= 1)
        {
          mousePoint = RectPoint.Top;
        }
        else
        {
          mousePoint = RectPoint.Bottom;
        }
      }
      else if (this.Cursor == Cursors.SizeWE)
      {
        if (nowPoint.X <= 1)
        {
          mousePoint = RectPoint.Left;
        }
        else
        {
          mousePoint = RectPoint.Right;
        }
      }
      if (e.LeftButton == MouseButtonState.Pressed)
      {
        moveDot = e.GetPosition(screen);
      }
      else
      {
        moveDot = new Point(-1, -1);
      }
      // Fires on each move while a press has armed a resize and the button is held, passing the
      // mousePoint just classified.
      if (lockDot.X != -1 && lockDot.Y != -1 && moveDot.X != -1 && moveDot.Y != -1 && DragSize != null)
      {
        DragSize(this, mousePoint);
      }
      if (isMoveAll)
      {
        Point thisDot = e.GetPosition(screen);
        // Leaving boundRect drops this move without updating prntPoint and also skips the Move
        // event below.
        if (thisDot.X > boundRect.Right || thisDot.Y > boundRect.Bottom || thisDot.Y < boundRect.Y || thisDot.X < boundRect.X)
        {
          return;
        }
        double x = Canvas.GetLeft(this);
        double y = Canvas.GetTop(this);
        // The box shifts by the pointer delta since the last applied move.
        x = x + thisDot.X - prntPoint.X;
        y = y + thisDot.Y - prntPoint.Y;

        var vm = ((MainWindow)Application.Current.MainWindow).ScreenRecorderViewModel;
        bool isRestricedCamera = false;
        var cameraRect = new Rect();
        // Camera restriction applies only in free-form recording and only when the camera
        // rectangle has non-zero width and height.
        if (CommonSettings.Instance.IsCameraRestrictedArea && vm.RecordingType == RecordingType.FreeForm) {
          cameraRect = vm.GetCameraRect();
          if (cameraRect.Width != 0 && cameraRect.Height != 0) {
            isRestricedCamera = true;
          }
        }

        // Upper-limit clamps run before lower-limit ones, so the left and top limits win when both
        // cannot hold. With restriction on, the box must contain the camera rectangle: with Width
        // 300 and camera X 100, Right 400, a proposed x of 150 becomes 100, whose right edge 400
        // still covers it.
        if (x + this.Width > boundRect.Right)
        {
          x = boundRect.Right - this.Width;
        }
        if (isRestricedCamera && x + this.Width < cameraRect.Right) {
          x = cameraRect.Right - this.Width;
        }
        if (y + this.Height > boundRect.Bottom)
        {
          y = boundRect.Bottom - this.Height;
        }
        if (isRestricedCamera && y + this.Height < cameraRect.Bottom) {
          y = cameraRect.Bottom - this.Height;
        }
        if (x < boundRect.X)
        {
          x = boundRect.X;
        }
        if (isRestricedCamera && x > cameraRect.X)
        {
          x = cameraRect.X;
        }
        if (y < boundRect.Y)
        {
          y = boundRect.Y;
        }
        if (isRestricedCamera && y > cameraRect.Y)
        {
          y = cameraRect.Y;
        }
        Canvas.SetLeft(this, x);
        Canvas.SetTop(this, y);
        // Updated only when a move is applied, so deltas stay relative to where the box actually
        // is.
        prntPoint = thisDot;
      }
      // Move receives the original sender and mouse arguments, not the box.
      if (Move != null)
      {
        Move(sender, e);
      }
    }

    //
    //拖动四角触发
    //鼠标释放点定在四角按钮以上
    //
    void SizeRect_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
      // Clearing lockDot stops DragSize until the next press; setting isInited enables the minimum
      // size guard from the first release on.
      lockDot = new Point(-1, -1);
      isMoveAll = false;
      isInited = true;
      (sender as FrameworkElement).ReleaseMouseCapture();
    }

    //
    //拖动四角触发
    //鼠标点击点定在四角按钮上
    //
    void SizeRect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (!CanResize)
      {
        return;
      }

      lockDot = e.GetPosition(screen);
      Ellipse ell = sender as Ellipse;
      double left = Canvas.GetLeft(ell);
      double top = Canvas.GetTop(ell);
      // The handle kind comes from its cursor and its side from the sign of the Canvas offset
      // ScreenBox_SizeChanged gave it: left and top handles sit at a negative offset, right and
      // bottom ones near the box size.
      if (ell.Cursor == Cursors.SizeNWSE)
      {
        if (left < 0)
        {
          mousePoint = RectPoint.LeftTop;
        }
        else
        {
          mousePoint = RectPoint.RightBottom;
        }
      }
      else if (ell.Cursor == Cursors.SizeNS)
      {
        if (top < 0)
        {
          mousePoint = RectPoint.Top;
        }
        else
        {
          mousePoint = RectPoint.Bottom;
        }
      }
      else if (ell.Cursor == Cursors.SizeNESW)
      {
        if (top < 0)
        {
          mousePoint = RectPoint.RightTop;
        }
        else
        {
          mousePoint = RectPoint.LeftBottom;
        }
      }
      else if (ell.Cursor == Cursors.SizeWE)
      {
        if (left < 0)
        {
          mousePoint = RectPoint.Left;
        }
        else
        {
          mousePoint = RectPoint.Right;
        }
      }
      (sender as FrameworkElement).CaptureMouse();
      e.Handled = true;
      lockDot = e.GetPosition(screen);
      if (ScreenPointMouseDown != null)
      {
        ScreenPointMouseDown(this, ell.Cursor, mousePoint);
      }
    }

    //
    //大小改变
    //
    void ScreenBox_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      double newWidth = e.NewSize.Width;
      double newHeight = e.NewSize.Height;
      can.Width = newWidth;
      can.Height = newHeight;

      // Top and left handles sit at this offset, right handles at newWidth minus handle width
      // minus offset. With a 12-unit handle and width 200, topRight gets 191, and its 3-unit
      // margin puts it at 194 to 206, centred on 200. Camera mode uses -6.
      double offset = -3;
      if (isCamera)
      {
        selectRec.Width = newWidth + selectRec.StrokeThickness * 2;
        selectRec.Height = newHeight + selectRec.StrokeThickness * 2;
        offset = -6;
      }
      else
      {
        selectRec.Width = newWidth;
        selectRec.Height = newHeight;
      }
      Canvas.SetTop(topLeft, offset);
      Canvas.SetLeft(topLeft, offset);
      Canvas.SetTop(nsTop, offset);
      Canvas.SetLeft(nsTop, (newWidth - nsTop.Width) / 2);
      Canvas.SetTop(topRight, offset);
      Canvas.SetLeft(topRight, newWidth - topRight.Width - offset);
      Canvas.SetTop(weRight, (newHeight - weRight.Height) / 2);
      Canvas.SetLeft(weRight, newWidth - weRight.Width - offset);
      // Bottom handles are placed from the height plus one instead of the offset.
      Canvas.SetTop(botRight, newHeight - botRight.Height + 1);
      Canvas.SetLeft(botRight, newWidth - botRight.Width - offset);
      Canvas.SetTop(nsBot, newHeight - nsBot.Height + 1);
      Canvas.SetLeft(nsBot, (newWidth - nsBot.Width) / 2);
      Canvas.SetTop(botLeft, newHeight - botLeft.Height + 1);
      Canvas.SetLeft(botLeft, offset);
      Canvas.SetTop(weLeft, (newHeight - weLeft.Height) / 2);
      Canvas.SetLeft(weLeft, offset);
    }

    //
    //delegate&&event
    //
    public event MouseButtonEventHandler DoubleClick;
    public event ScreenBoxEventHander ScreenPointMouseDown;
    public event ScreenBoxEventHander DragSize;
    public event ScreenBoxEventHander Move;

    //
    //鼠标点击事件
    //
    void ScreenBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      if (!CanResize)
      {
        return;
      }

      // A double click still falls through to the edge or move logic below.
      if (DoubleClick != null)
      {
        if (e.ClickCount == 2)
        {
          DoubleClick(this, e);
        }
      }

      Point clickPoint = e.GetPosition(this);
      // Only a press whose direct target is a Canvas acts; presses directly over the outline
      // rectangle leave this null and do nothing.
      Canvas currentCanvas = Mouse.DirectlyOver as Canvas;
      // An edge press uses the cursor and mousePoint left by the last MouseMove and fires DragSize
      // at once; unlike a handle press it does not capture the mouse.
      if ((clickPoint.Y <= 1 || clickPoint.Y >= this.ActualHeight || clickPoint.X <= 1 || clickPoint.X >= this.ActualWidth)
        && ScreenPointMouseDown != null && currentCanvas != null)
      {
        //在四边点击
        lockDot = e.GetPosition(screen);
        ScreenPointMouseDown(this, this.Cursor, mousePoint);
        if (DragSize != null)
        {
          DragSize(this, mousePoint);
        }
      }
      else if (currentCanvas != null)
      {
        //可移动
        isMoveAll = true;
        prntPoint = e.GetPosition(screen);
      }
    }

    public void SetWidth(double width)
    {
      SetWidth(width, false);
    }

    public void SetWidth(double width, bool isMove)
    {
      //to 4k
      if (isInited && width < NativeMethods.ConvertPixelToDIU(192, currentScreen))
      {
        return;
      }

      var vm = ((MainWindow)Application.Current.MainWindow).ScreenRecorderViewModel;
      bool isRestricedCamera = false;
      var cameraRect = new Rect();
      if (CommonSettings.Instance.IsCameraRestrictedArea && vm.RecordingType == RecordingType.FreeForm) {
        cameraRect = vm.GetCameraRect();
        if (cameraRect.Width != 0 && cameraRect.Height != 0) {
          isRestricedCamera = true;
        }
      }
      // With isMove the right edge stays fixed and the left edge moves by the change. Example:
      // left 50, Width 200, request 300, boundRect X 0: the new left would be -50, so width
      // becomes 250 and left 0, keeping the right edge at 250.
      if (isMove)
      {
        double minus = width - this.Width;
        if (Canvas.GetLeft(this) - minus < boundRect.X)
        {
          width = width - (boundRect.X - (Canvas.GetLeft(this) - minus));
          Canvas.SetLeft(this, boundRect.X);
        }
        else if (isRestricedCamera && Canvas.GetLeft(this) - minus > cameraRect.X) {
          double right = Canvas.GetLeft(this) + this.Width;
          Canvas.SetLeft(this, cameraRect.X);
          width = right - Canvas.GetLeft(this);
        }
        else
        {
          Canvas.SetLeft(this, Canvas.GetLeft(this) - minus);
        }

        // A valid lockDot arms DragSize for later moves with the button held.
        lockDot = this.TranslatePoint(new Point(0, 0), screen);
      }
      // Bound clamp first, then camera clamp, which can widen the box again so it still reaches
      // cameraRect.Right.
      if (Canvas.GetLeft(this) + width > boundRect.Right)
      {
        width = boundRect.Right - Canvas.GetLeft(this);
      }
      if (isRestricedCamera && Canvas.GetLeft(this) + width < cameraRect.Right) {
        width = cameraRect.Right - Canvas.GetLeft(this);
      }
      this.Width = width;
    }

    public void SetHeight(double height) {
      SetHeight(height, false);
    }

    public void SetHeight(double height, bool isMove)
    {
      //to 4k
      if (isInited && height < NativeMethods.ConvertPixelToDIU(144, currentScreen))
      {
        return;
      }

      var vm = ((MainWindow)Application.Current.MainWindow).ScreenRecorderViewModel;
      bool isRestricedCamera = false;
      var cameraRect = new Rect();
      if (CommonSettings.Instance.IsCameraRestrictedArea && vm.RecordingType == RecordingType.FreeForm) {
        cameraRect = vm.GetCameraRect();
        if (cameraRect.Width != 0 && cameraRect.Height != 0) {
          isRestricedCamera = true;
        }
      }
      if (isMove) {
        double minus = height - this.Height;
        if (Canvas.GetTop(this) - minus < boundRect.Y) {
          height = height - (boundRect.Y - (Canvas.GetTop(this) - minus));
          Canvas.SetTop(this, boundRect.Y);
        } else if (isRestricedCamera && Canvas.GetTop(this) - minus > cameraRect.Y) {
          double bottom = Canvas.GetTop(this) + this.Height;
          Canvas.SetTop(this, cameraRect.Y);
          height = bottom - Canvas.GetTop(this);
        } else {
          Canvas.SetTop(this, Canvas.GetTop(this) - minus);
        }

        lockDot = this.TranslatePoint(new Point(0, 0), screen);
      }
      if (Canvas.GetTop(this) + height > boundRect.Bottom) {
        height = boundRect.Bottom - Canvas.GetTop(this);
      }
      if (isRestricedCamera && Canvas.GetTop(this) + height < cameraRect.Bottom) {
        height = cameraRect.Bottom - Canvas.GetTop(this);
      }
      this.Height = height;
    }

    /// <summary>
    /// Applies position and size directly, with no bound, camera or minimum size checks, and arms
    /// DragSize through lockDot.
    /// </summary>
    public void SetSize(double left, double top, double width, double height)
    {
      Canvas.SetLeft(this, left);
      Canvas.SetTop(this, top);
      lockDot = this.TranslatePoint(new Point(0, 0), screen);
      this.Width = width;
      this.Height = height;
    }

    public void SetSelectRecStyle(bool isSelecting)
    {
      if (isSelecting)
      {
        selectRec.StrokeDashArray = null;
      }
      else
      {
        selectRec.StrokeDashArray = new DoubleCollection() { 4, 3 };
      }
    }

    public void UpdateSelectionUI()
    {
      // Handles hide only when CanResize and IsAutoSelection are both false; in camera mode the
      // outline hides too.
      if (!CanResize && !IsAutoSelection) {
        topLeft.Visibility = Visibility.Collapsed;
        nsTop.Visibility = Visibility.Collapsed;
        topRight.Visibility = Visibility.Collapsed;
        weRight.Visibility = Visibility.Collapsed;
        botRight.Visibility = Visibility.Collapsed;
        nsBot.Visibility = Visibility.Collapsed;
        botLeft.Visibility = Visibility.Collapsed;
        weLeft.Visibility = Visibility.Collapsed;
        if (isCamera) {
          selectRec.Visibility = Visibility.Collapsed;
        }

        this.Cursor = Cursors.Arrow;
        topLeft.Cursor = botRight.Cursor = Cursors.Arrow;
        nsTop.Cursor = nsBot.Cursor = Cursors.Arrow;
        topRight.Cursor = botLeft.Cursor = Cursors.Arrow;
        weRight.Cursor = weLeft.Cursor = Cursors.Arrow;
      } else {
        topLeft.Visibility = Visibility.Visible;
        topRight.Visibility = Visibility.Visible;
        botRight.Visibility = Visibility.Visible;
        botLeft.Visibility = Visibility.Visible;
        // The camera branch leaves the edge handles collapsed and shows the outline instead.
        if (isCamera) {
          selectRec.Visibility = Visibility.Visible;
        } else {
          nsTop.Visibility = Visibility.Visible;
          weRight.Visibility = Visibility.Visible;
          nsBot.Visibility = Visibility.Visible;
          weLeft.Visibility = Visibility.Visible;
        }

        this.Cursor = Cursors.SizeAll;
        topLeft.Cursor = botRight.Cursor = Cursors.SizeNWSE;
        nsTop.Cursor = nsBot.Cursor = Cursors.SizeNS;
        topRight.Cursor = botLeft.Cursor = Cursors.SizeNESW;
        weRight.Cursor = weLeft.Cursor = Cursors.SizeWE;

      }

    }

    /// <summary>
    /// Switches to a 1-unit red outline, enlarged and offset as in camera mode so it lies just
    /// outside the box.
    /// </summary>
    public void FinishSelection()
    {
      selectRec.Stroke = new SolidColorBrush(Color.FromRgb(255, 0, 0));
      selectRec.StrokeThickness = 1;
      selectRec.Width = this.Width + selectRec.StrokeThickness * 2;
      selectRec.Height = this.Height + selectRec.StrokeThickness * 2;
      selectRec.Margin = new Thickness(-selectRec.StrokeThickness);
    }
  }
}
