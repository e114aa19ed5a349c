using Elnolin.Sdk.Helper;
using System.Diagnostics.CodeAnalysis;
using System.IO.MemoryMappedFiles;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

#pragma warning disable SA1633
#pragma warning disable CA1707
#pragma warning disable CA1716
#pragma warning disable CA1720
#pragma warning disable CA1707
#pragma warning disable SA1649
#pragma warning disable SA1602
#pragma warning disable CA1010
#pragma warning disable SA1201
