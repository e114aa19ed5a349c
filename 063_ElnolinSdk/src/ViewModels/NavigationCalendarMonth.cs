/*
 * Models one cell of a navigation calendar that covers two consecutive months of its parent year,
 * so cell Month n spans months 2n-1 and 2n. ChangeValue is the only code that writes the two item
 * counts, and it recomputes MonthSize each time. MonthSize is a 0–4 level held in a dependency
 * property so bindings see its changes. Selecting the cell passes Month back to the parent year.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
  public class NavigationCalendarMonth : DependencyObject
  {
    private int itemsbyMonth1;
    private int itemsbyMonth2;

    public static readonly DependencyProperty MonthSizeProperty =
        DependencyProperty.Register("MonthSize", typeof(int), typeof(NavigationCalendarMonth), new UIPropertyMetadata(0));

    public static readonly DependencyProperty ParentalYearProperty =
  DependencyProperty.Register("ParentalYear", typeof(NavigationCalendarYear), typeof(NavigationCalendarMonth));

    public NavigationCalendarMonth(int month, NavigationCalendarYear parent)
    {
      Month = month;
      ParentalYear = parent;
    }

    public int Month { get; private set; }

    public string TitleMonth1
    {
      get
      {
        // Month 3 gives May here and June in TitleMonth2; a Month outside 1 to 6 makes the
        // DateTime constructor throw.
        DateTime month = new DateTime(this.ParentalYear.Year, (this.Month * 2)-1, 1);
        return month.ToString("MMM", System.Globalization.CultureInfo.CurrentCulture);
      }
    }

    public string TitleMonth2
    {
      get
      {
        DateTime month = new DateTime(this.ParentalYear.Year, this.Month * 2, 1);
        return month.ToString("MMM", System.Globalization.CultureInfo.CurrentCulture);
      }
    }




    public int MonthSize
    {
      get { return (int)GetValue(MonthSizeProperty); }
      set { SetValue(MonthSizeProperty, value); }
    }

    public int ItemsByMonth
    {
      get
      {
        return itemsbyMonth1+itemsbyMonth2;
      }
    }

    public NavigationCalendarYear ParentalYear
    {
      get { return (NavigationCalendarYear)GetValue(ParentalYearProperty); }
      set { SetValue(ParentalYearProperty, value); }
    }

    public bool IsEmpty
    {
      get
      {
        return ItemsByMonth == 0;
      }
    }

    public bool IsMonth1Empty
    {
      get
      {
        return itemsbyMonth1 == 0;
      }
    }

    public bool IsMonth2Empty
    {
      get
      {
        return itemsbyMonth2 == 0;
      }
    }

    public void ChangeValue(int value, int subMonth)
    {
      // subMonth 0 adds to the first month of the pair; any other value adds to the second.
      if (subMonth == 0)
      {
        itemsbyMonth1 += value;
      }
      else
      {
        itemsbyMonth2 += value;
      }

      // A negative delta may push a count below zero, so both counts are floored at zero.
      if (itemsbyMonth1 < 0)
        itemsbyMonth1 = 0;
      
      if (itemsbyMonth2 < 0)
        itemsbyMonth2 = 0;

      // Levels by total: 0 gives 0, 1–9 gives 1, 10–39 gives 2, 40–159 gives 3, 160 and up gives
      // 4; for example, counts 5 and 7 total 12, which is level 2.
      if (ItemsByMonth < 1)
        MonthSize = 0;
      else if (ItemsByMonth < 10)
        MonthSize = 1;
      else if (ItemsByMonth < 40)
        MonthSize = 2;
      else if (ItemsByMonth < 160)
        MonthSize = 3;
      else
        MonthSize = 4;
    }

    public ICommand MonthSelectedCommand
    {
      get
      {
        // Each access builds a new command that is always executable and does nothing when the
        // cell has no parent year.
        return new Ellemex.Library.GenericCommand
        {
          CanExecuteCallback = (a) =>
          {
            return true;
          },
          ExecuteCallback = (a) =>
          {
            if ((NavigationCalendarYear)null != ParentalYear)
            {
              ParentalYear.MonthSelected(Month);
            }
          }
        };
      }
    }
  }
}
