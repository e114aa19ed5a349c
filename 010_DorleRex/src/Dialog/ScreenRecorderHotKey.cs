using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace DorleRex.Dialog
{
    /// <summary>
    /// A recorder shortcut read from its text form, e.g. "CONTROL+ALT+F9" or "Control+F10": the Ctrl
    /// and Alt modifiers, and the key among those a shortcut can end with (F1-F12, A-Z, 0-9), which
    /// is the current item of HotKeys. Parts are read without regard to case; an unknown key leaves
    /// no key current.
    /// </summary>
    public class ScreenRecorderHotKey
    {
        private static readonly IEnumerable<Key> ShortcutKeys =
            Enumerable.Range((int)Key.F1, 12).Concat(Enumerable.Range((int)Key.A, 26)).Concat(Enumerable.Range((int)Key.D0, 10)).Select(k => (Key)k);

        public ScreenRecorderHotKey(string hotkey)
        {
            HotKeys = new ListCollectionView(ShortcutKeys.ToList());
            HotKeys.MoveCurrentTo(null);
            foreach (string part in (hotkey ?? string.Empty).Split('+').Select(p => p.Trim()))
            {
                Key key;
                if (part.Equals("CONTROL", StringComparison.OrdinalIgnoreCase))
                    IsControl = true;
                else if (part.Equals("ALT", StringComparison.OrdinalIgnoreCase))
                    IsAlt = true;
                else if (Enum.TryParse(part, true, out key))
                    HotKeys.MoveCurrentTo(key);
            }
        }

        public bool IsControl { get; private set; }

        public bool IsAlt { get; private set; }

        public ICollectionView HotKeys { get; private set; }
    }
}
