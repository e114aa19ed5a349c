/*
 * Display types for job information, where First (0) and Count (2) bound the real members
 * RemainingTime 0 and ElapsedTime 1.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Controls
{
    public enum JobInfoDisplayType
    {
        First            = RemainingTime,
        RemainingTime    = 0,
        ElapsedTime      = 1,
        Count            = 2,
    }
};
