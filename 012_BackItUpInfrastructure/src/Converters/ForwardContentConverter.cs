/*
 * Picks the caption for a forward button from three bound values: an install-mode flag, the job's
 * schedule type and a can-skip-schedule flag. Install mode wins with IDS_NEXT. Otherwise, skipping
 * or no scheduling gives the back-up-now text, and any other schedule gives IDS_OK. A wrong value
 * count or a failed cast yields null.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using BIUCore.Models;
using Utilities.Common;

namespace BackItUp.Infrastructure.Converters
{

	public class ForwardContentConverter : IMultiValueConverter
	{

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length != 3)
				return null;
			try
			{
				bool isInInstall = (bool)values[0];
				JobScheduleType scheduleType = (JobScheduleType)values[1];
				bool canSkipSchedule = (bool)values[2];
				string bkNowText = ResourceProvider.LoadString("IDS_BACKUP_NOW");
				// A "Sync" parameter, matched case-insensitively, swaps the back-up-now text for
				// CREATE_JOB.
				if (parameter != null && string.Compare(parameter.ToString(), "Sync", true) == 0)
				{
					bkNowText = ResourceProvider.LoadString("CREATE_JOB");
				}
				if (isInInstall)
					return ResourceProvider.LoadString("IDS_NEXT");
				else if (canSkipSchedule)
					return bkNowText;
				else if (scheduleType == JobScheduleType.NoScheduling)
					return bkNowText;
				else
					return ResourceProvider.LoadString("IDS_OK");
			}
			catch
			{
				return null;
			}
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
