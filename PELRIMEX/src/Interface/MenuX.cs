/*
 * Builds and tracks the application's context menus. Each MenuX is a ContextMenuStrip whose items
 * come from strings, from prepared ToolStripMenuItems, or from a bare count that an Updater
 * callback fills in. Each menu built with items is recorded in a static Menus list guarded by
 * UI.Lock, which lets Cleanup drop menus of disposed forms, UpdateTexts translate item texts again
 * and UpdateFonts copy form fonts. A single static TimerMenu is shared by all menus: closing a
 * hooked menu enables it, and the ShowOn* helpers do nothing while it is enabled. A menu rebuilt
 * repeatedly goes through InitSuspend, then item additions, then EndSuspend, which must receive
 * the firstInit flag that InitSuspend produced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELRIMEX.Interface
{
    /// <summary>
    /// A context menu that remembers its owning form, the untranslated source text of each item and
    /// an optional Updater that sets texts itself. The constructor is private, so instances are
    /// built only through the static factories in this class.
    /// </summary>
    public class MenuX : ContextMenuStrip
    {
        /// <summary>
        /// One renderer instance is shared by every themed menu, so all of them draw with the same
        /// MenuColors.
        /// </summary>
        public static readonly ToolStripProfessionalRenderer Rend = new ToolStripProfessionalRenderer(new MenuColors());
        /// <summary>
        /// Two pixels above and below, none at the sides. NewItem, Separator and SetPadding all
        /// apply it, so items line up however they were added.
        /// </summary>
        public static readonly Padding Pad = new Padding(0, 2, 0, 2);
        /// <summary>
        /// Read and changed only under UI.Lock. A menu enters once its items are set, or at
        /// EndSuspend on first init, and leaves only through Cleanup.
        /// </summary>
        private static readonly List<MenuX> Menus = new List<MenuX>();
        /// <summary>
        /// Created lazily by SetTimer and shared by every menu. While it is enabled, the ShowOn*
        /// helpers ignore requests; menu_Closing is what enables it.
        /// </summary>
        private static Timer TimerMenu;
        /// <summary>
        /// Every factory sets this, falling back to UI.EmptyForm when parent is null, so Cleanup
        /// and UpdateFonts read it without a null check.
        /// </summary>
        public Form ParentForm;
        /// <summary>
        /// Untranslated texts, one per item position, kept so UpdateTexts can translate them again.
        /// It stays null for count-built menus, InitSuspend menus and menus built with no items.
        /// </summary>
        internal string[] ItemsText;
        /// <summary>
        /// When set, this owns the item texts: SetItems skips translation and calls it after adding
        /// items, and UpdateTexts calls it instead of reading ItemsText.
        /// </summary>
        internal MethodInvoker Updater;

        /// <summary>
        /// Applies the shared font and theme, makes sure the shared timer exists and hooks Closing
        /// so that closing this menu starts the reopen guard. showCheckMargin is the only
        /// difference between the regular factories and the Slim ones.
        /// </summary>
        private MenuX(bool showCheckMargin)
        {
            Font = Sett.Font;
            ShowImageMargin = false;
            ShowCheckMargin = showCheckMargin;

            // Compared with false rather than tested directly, so UseThemes may be a nullable bool
            // where null counts as themed.
            if (Sett.UseThemes != false)
            {
                ForeColor = MenuColors.ForeColor;
                Renderer = Rend;
            }

            SetTimer();
            Closing += menu_Closing;
        }

        /// <summary>
        /// Regular menu with the check margin shown. Strings that Str.IsEmpty accepts become
        /// separators; the rest are translated, since no Updater is set.
        /// </summary>
        public static MenuX Get(Form parent, params string[] items)
        {
            var menu = new MenuX(true);
            SetItems(menu, parent, items);

            return menu;
        }

        /// <summary>
        /// Same as Get but without the check margin, which is what every Slim variant means.
        /// </summary>
        public static MenuX GetSlim(Form parent, params string[] items)
        {
            var menu = new MenuX(false);
            SetItems(menu, parent, items);

            return menu;
        }

        /// <summary>
        /// The ref parameter is assigned before SetItems runs, so the caller's variable already
        /// holds the menu while its items are added.
        /// </summary>
        public static void Init(ref MenuX menu, Form parent, params string[] items) => SetItems(menu = new MenuX(true), parent, items);

        public static void InitSlim(ref MenuX menu, Form parent, params string[] items) => SetItems(menu = new MenuX(false), parent, items);

        /// <summary>
        /// The click handler is attached after the items are added. Passing null leaves ItemClicked
        /// unsubscribed.
        /// </summary>
        public static void Init(ref MenuX menu, Form parent, ToolStripItemClickedEventHandler e, params string[] items)
        {
            SetItems(menu = new MenuX(true), parent, items);
            if (e != null) menu.ItemClicked += e;
        }

        public static void InitSlim(ref MenuX menu, Form parent, ToolStripItemClickedEventHandler e, params string[] items)
        {
            SetItems(menu = new MenuX(false), parent, items);
            if (e != null) menu.ItemClicked += e;
        }

        /// <summary>
        /// Updater is set in the object initializer, before SetItems, so SetItems sees it and calls
        /// it once the items are in place. Assigning it afterwards would skip that first call.
        /// </summary>
        public static void Init(ref MenuX menu, Form parent, MethodInvoker updater, params ToolStripMenuItem[] items)
        {
            menu = new MenuX(true) { Updater = updater };
            SetItems(menu, parent, items);
        }

        public static void InitSlim(ref MenuX menu, Form parent, MethodInvoker updater, params ToolStripMenuItem[] items)
        {
            menu = new MenuX(false) { Updater = updater };
            SetItems(menu, parent, items);
        }

        /// <summary>
        /// Builds itemsCount blank items or separators and leaves all text to the Updater.
        /// ItemsText stays null, so later text refreshes depend entirely on Updater.
        /// </summary>
        public static void Init(ref MenuX menu, Form parent, MethodInvoker updater, int itemsCount, params int[] separatorIndexes)
        {
            menu = new MenuX(true) { Updater = updater };
            SetItems(menu, parent, itemsCount, separatorIndexes);
        }

        public static void InitSlim(ref MenuX menu, Form parent, MethodInvoker updater, int itemsCount, params int[] separatorIndexes)
        {
            menu = new MenuX(false) { Updater = updater };
            SetItems(menu, parent, itemsCount, separatorIndexes);
        }

        /// <summary>
        /// Setting Updater first stops SetItems from translating the given strings. They are still
        /// stored in ItemsText, but UpdateTexts uses the Updater instead.
        /// </summary>
        public static void Init(ref MenuX menu, Form parent, MethodInvoker updater, ToolStripItemClickedEventHandler e, params string[] items)
        {
            menu = new MenuX(true) { Updater = updater };
            SetItems(menu, parent, items);
            if (e != null) menu.ItemClicked += e;
        }

        public static void InitSlim(ref MenuX menu, Form parent, MethodInvoker updater, ToolStripItemClickedEventHandler e, params string[] items)
        {
            menu = new MenuX(false) { Updater = updater };
            SetItems(menu, parent, items);
            if (e != null) menu.ItemClicked += e;
        }

        public static void Init(ref MenuX menu, Form parent, MethodInvoker updater, ToolStripItemClickedEventHandler e, int itemsCount, params int[] separatorIndexes)
        {
            menu = new MenuX(true) { Updater = updater };
            SetItems(menu, parent, itemsCount, separatorIndexes);
            if (e != null) menu.ItemClicked += e;
        }

        public static void InitSlim(ref MenuX menu, Form parent, MethodInvoker updater, ToolStripItemClickedEventHandler e, int itemsCount, params int[] separatorIndexes)
        {
            menu = new MenuX(false) { Updater = updater };
            SetItems(menu, parent, itemsCount, separatorIndexes);
            if (e != null) menu.ItemClicked += e;
        }

        /// <summary>
        /// A null entry becomes a separator, and each item's current Text is copied into ItemsText
        /// as its source text.
        /// </summary>
        public static MenuX Get(Form parent, params ToolStripMenuItem[] items)
        {
            var menu = new MenuX(true);
            SetItems(menu, parent, items);

            return menu;
        }

        public static MenuX GetSlim(Form parent, params ToolStripMenuItem[] items)
        {
            var menu = new MenuX(false);
            SetItems(menu, parent, items);

            return menu;
        }

        public static void Init(ref MenuX menu, Form parent, params ToolStripMenuItem[] items) => SetItems(menu = new MenuX(true), parent, items);

        public static void InitSlim(ref MenuX menu, Form parent, params ToolStripMenuItem[] items) => SetItems(menu = new MenuX(false), parent, items);

        public static void Init(ref MenuX menu, Form parent, ToolStripItemClickedEventHandler e, params ToolStripMenuItem[] items)
        {
            SetItems(menu = new MenuX(true), parent, items);
            if (e != null) menu.ItemClicked += e;
        }

        public static void InitSlim(ref MenuX menu, Form parent, ToolStripItemClickedEventHandler e, params ToolStripMenuItem[] items)
        {
            SetItems(menu = new MenuX(false), parent, items);
            if (e != null) menu.ItemClicked += e;
        }

        /// <summary>
        /// Creates a menu on the first call, or reuses the existing one by clearing its items.
        /// Either way layout is left suspended, so the caller adds items and then calls EndSuspend
        /// with firstInit. A reused menu keeps its ParentForm and handler, because parent and e
        /// take effect only on creation.
        /// </summary>
        public static void InitSuspend(ref MenuX menu, Form parent, bool showCheckMargin, out bool firstInit, ToolStripItemClickedEventHandler e = null)
        {
            // The assignment sets firstInit to true exactly when menu was null.
            if (firstInit = menu == null)
            {
                menu = new MenuX(showCheckMargin) { ParentForm = parent ?? UI.EmptyForm };
                if (e != null) menu.ItemClicked += e;

                menu.SuspendLayout();
            }
            else
            {
                menu.SuspendLayout();
                menu.Items.Clear();
            }
        }

        /// <summary>
        /// Pads the items added since InitSuspend and resumes layout. It registers the menu only on
        /// first init, so a reused menu is not added to Menus twice. A null menu is ignored.
        /// </summary>
        public static void EndSuspend(ref MenuX menu, bool firstInit)
        {
            if (menu != null)
            {
                SetPadding(menu);
                menu.ResumeLayout();
                if (firstInit) lock (UI.Lock) Menus.Add(menu);
            }
        }

        /// <summary>
        /// Attaches one shared Cut/Copy/Paste menu to the given controls, skipping any that are not
        /// TextBox or RichTextBox. The handler acts on SourceControl, the box that opened the menu.
        /// </summary>
        public static void SetCPP(Form parent, params Control[] controls)
        {
            MenuX menu = null;
            // The lambda captures the local menu, which InitSlim assigns through ref before any
            // click can happen, so it is set when the handler runs. The null entries sit at
            // positions 1 and 3, which is why the actions are at indexes 0, 2 and 4.
            InitSlim(ref menu, parent, (sender, e) =>
            {
                Control sourceControl = menu.SourceControl;
                int index = menu.ItemIndex(e);

                // Cut and Copy act only when there is a non-empty selection. Clicks at any other
                // index do nothing.
                if (index == 0 || index == 2)
                {
                    if (!Str.IsEmpty(GetSelectedText()))
                    {
                        if (index == 0)
                        {
                            if (sourceControl is RichTextBox) ((RichTextBox)sourceControl).Cut();
                            else if (sourceControl is TextBox) ((TextBox)sourceControl).Cut();
                        }
                        else if (index == 2)
                        {
                            if (sourceControl is RichTextBox) ((RichTextBox)sourceControl).Copy();
                            else if (sourceControl is TextBox) ((TextBox)sourceControl).Copy();
                        }
                    }
                }
                else if (index == 4)
                {
                    // A RichTextBox pastes through RTBox.Paste; a plain TextBox uses its own
                    // Paste.
                    if (sourceControl is RichTextBox) RTBox.Paste((RichTextBox)sourceControl);
                    else if (sourceControl is TextBox) ((TextBox)sourceControl).Paste();
                }
            }, "Cut", null, "Copy", null, "Paste");

            for (int i = 0, l = controls.Length; i < l; i++)
            {
                var c = controls[i];
                if (c is RichTextBox || c is TextBox) c.ContextMenuStrip = menu;
            }

            // Runs before each display. Cut and Copy are enabled only when text is selected, and
            // Paste is enabled from the result of UI.GetClipboardText. The Paste tooltip is
            // replaced only when that call returns true.
            menu.Opening += (sender, e) =>
            {
                menu.Items[0].Enabled = menu.Items[2].Enabled = !Str.IsEmpty(GetSelectedText());
                if (menu.Items[4].Enabled = UI.GetClipboardText(out string text, 100))
                    menu.Items[4].ToolTipText = text;
            };

            // Returns Str.Empty when the menu has no source control or the control is neither box
            // type.
            string GetSelectedText()
            {
                if (menu.SourceControl != null)
                {
                    if (menu.SourceControl is TextBox) return ((TextBox)menu.SourceControl).SelectedText;
                    else if (menu.SourceControl is RichTextBox) return ((RichTextBox)menu.SourceControl).SelectedText;
                }

                return Str.Empty;
            }
        }

        /// <summary>
        /// Clicks on separators never reach ItemClicked subscribers; the menu is brought to the
        /// front and focused instead.
        /// </summary>
        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem is ToolStripSeparator)
            {
                BringToFront();
                Focus();
            }
            else base.OnItemClicked(e);
        }

        /// <summary>
        /// Static, so one handler serves every hooked menu, and each close enables the same shared
        /// timer.
        /// </summary>
        private static void menu_Closing(object sender, ToolStripDropDownClosingEventArgs e) => TimerMenu.Enabled = true;

        /// <summary>
        /// Creates the shared timer only once; later calls keep the existing instance.
        /// </summary>
        private static void SetTimer() => TimerMenu = TimerMenu ?? Timers.JustNew(null, true);

        /// <summary>
        /// Stores the strings as ItemsText, turns strings that Str.IsEmpty accepts into separators,
        /// and translates the rest only when no Updater is set. With an empty array nothing is
        /// added and the menu is not registered, so UpdateTexts, UpdateFonts and Cleanup never see
        /// it.
        /// </summary>
        private static void SetItems(MenuX menu, Form parent, params string[] items)
        {
            menu.ParentForm = parent ?? UI.EmptyForm;
            if (items.Length > 0)
            {
                menu.ItemsText = items;
                menu.SuspendLayout();

                for (int i = 0, l = items.Length; i < l; i++)
                {
                    if (Str.IsEmpty(items[i])) menu.Items.Add(Separator);
                    else menu.Items.Add(NewItem(items[i], translate: menu.Updater == null));
                }

                // Runs after every item exists, so the Updater can index all of them.
                menu.Updater?.Invoke();

                menu.ResumeLayout();

                // Locked because UpdateTexts, UpdateFonts and Cleanup walk the same static list.
                lock (UI.Lock) Menus.Add(menu);
            }
        }

        /// <summary>
        /// As in the string path, a zero count leaves the menu unregistered.
        /// </summary>
        private static void SetItems(MenuX menu, Form parent, int itemsCount, params int[] separatorIndexes)
        {
            menu.ParentForm = parent ?? UI.EmptyForm;
            if (itemsCount > 0)
            {
                menu.SuspendLayout();

                for (int i = 0; i < itemsCount; i++)
                {
                    if (N.Find(i, separatorIndexes)) menu.Items.Add(Separator);
                    else menu.Items.Add(NewItem());
                }

                menu.Updater?.Invoke();

                menu.ResumeLayout();

                lock (UI.Lock) Menus.Add(menu);
            }
        }

        /// <summary>
        /// ItemsText gets one slot per entry so its indexes match Items; slots at separator
        /// positions stay null.
        /// </summary>
        private static void SetItems(MenuX menu, Form parent, params ToolStripMenuItem[] items)
        {
            menu.ParentForm = parent ?? UI.EmptyForm;
            int l = items.Length;
            if (l > 0)
            {
                menu.ItemsText = new string[l];
                menu.SuspendLayout();

                for (int i = 0; i < l; i++)
                {
                    if (items[i] == null) menu.Items.Add(Separator);
                    else
                    {
                        // The text is read once here, so later changes to an item's Text do not
                        // reach ItemsText.
                        menu.ItemsText[i] = items[i].Text;
                        menu.Items.Add(items[i]);
                    }
                }

                menu.Updater?.Invoke();

                menu.ResumeLayout();

                lock (UI.Lock) Menus.Add(menu);
            }
        }

        /// <summary>
        /// Used by EndSuspend while layout is already suspended, so it does not suspend again.
        /// Items other than menu items and separators keep their own padding.
        /// </summary>
        private static void SetPadding(MenuX menu)
        {
            var list = menu.Items;
            foreach (var x in list)
            {
                if (x is ToolStripMenuItem || x is ToolStripSeparator)
                {
                    ((ToolStripItem)x).Padding = Pad;
                }
            }
        }

        /// <summary>
        /// Each menu is padded inside its own suspend/resume pair, so layout runs once per menu
        /// rather than once per item.
        /// </summary>
        public static void SetPadding(params MenuX[] menus)
        {
            foreach (var mnu in menus)
            {
                var list = mnu.Items;
                mnu.SuspendLayout();

                for (int i = 0, l = list.Count; i < l; i++)
                {
                    var x = list[i];
                    if (x is ToolStripMenuItem || x is ToolStripSeparator)
                    {
                        x.Padding = Pad;
                    }
                }

                mnu.ResumeLayout();
            }
        }

        /// <summary>
        /// Same padding for any ContextMenuStrip, including ones not built by this class.
        /// </summary>
        public static void SetPadding(params ContextMenuStrip[] menus)
        {
            foreach (var mnu in menus)
            {
                var list = mnu.Items;
                mnu.SuspendLayout();

                for (int i = 0, l = list.Count; i < l; i++)
                {
                    var x = list[i];
                    if (x is ToolStripMenuItem || x is ToolStripSeparator)
                    {
                        x.Padding = Pad;
                    }
                }

                mnu.ResumeLayout();
            }
        }

        /// <summary>
        /// After RemoveAt the next entry shifts into slot i, so both i and l are decremented. With
        /// [A disposed, B], A is removed at i=0, i becomes -1 and l becomes 1, and the next pass
        /// checks B at 0.
        /// </summary>
        internal static void Cleanup()
        {
            lock (UI.Lock)
            {
                for (int i = 0, l = Menus.Count; i < l; i++)
                {
                    if (Menus[i].ParentForm.IsDisposed) { Menus.RemoveAt(i); i--; l--; }
                }
            }
        }

        /// <summary>
        /// For each menu an Updater takes precedence over ItemsText. Otherwise each menu item's
        /// stored source text is translated again, and separators and texts that Str.NotEmpty
        /// rejects are left alone. Menus with neither are only suspended and resumed.
        /// </summary>
        internal static void UpdateTexts()
        {
            lock (UI.Lock)
            {
                for (int i = 0, l = Menus.Count; i < l; i++)
                {
                    Menus[i].SuspendLayout();
                    if (Menus[i].Updater != null) Menus[i].Updater();
                    else if (Menus[i].ItemsText != null)
                    {
                        var items = Menus[i].Items;
                        // Items added later with AddItem or AddSeparator extend Items beyond
                        // ItemsText and have no source text, so the scan stops at its end.
                        for (int j = 0, j_ = Math.Min(items.Count, Menus[i].ItemsText.Length); j < j_; j++)
                        {
                            var x = items[j];
                            if (x is ToolStripMenuItem)
                            {
                                // Indexing by j relies on ItemsText having one entry per item in
                                // the same order.
                                var text = Menus[i].ItemsText[j];
                                if (Str.NotEmpty(text)) x.Text = Translate.Trans.Get(text);
                            }
                        }
                    }

                    Menus[i].ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Gives each registered menu the font of its ParentForm; menus on UI.EmptyForm take that
        /// form's font.
        /// </summary>
        internal static void UpdateFonts()
        {
            lock (UI.Lock)
            {
                for (int i = 0, l = Menus.Count; i < l; i++)
                {
                    Menus[i].Font = Menus[i].ParentForm.Font;
                }
            }
        }

        /// <summary>
        /// Only menus whose ParentForm is this same form instance change.
        /// </summary>
        internal static void UpdateFonts(Form f)
        {
            lock (UI.Lock)
            {
                for (int i = 0, l = Menus.Count; i < l; i++)
                {
                    if (Menus[i].ParentForm == f) Menus[i].Font = f.Font;
                }
            }
        }

        /// <summary>
        /// Sets the font directly on the given menus, without reading or changing the registry.
        /// </summary>
        public static void SetFonts(Font f, params ContextMenuStrip[] menus)
        {
            for (int i = 0, l = menus.Length; i < l; i++)
            {
                menus[i].Font = f;
            }
        }

        /// <summary>
        /// Every NewItem variant sets Padding to Pad, so new items match those that SetPadding
        /// adjusts.
        /// </summary>
        public static ToolStripMenuItem NewItem() => new ToolStripMenuItem { Padding = Pad };

        public static ToolStripMenuItem NewItem(EventHandler click)
        {
            var mnu = NewItem();
            mnu.Click += click;

            return mnu;
        }

        /// <summary>
        /// Wraps a parameterless callback so callers need not accept the sender and event
        /// arguments.
        /// </summary>
        public static ToolStripMenuItem NewItem(MethodInvoker onClick)
        {
            var mnu = NewItem();
            mnu.Click += (sender, e) =>
            {
                onClick();
            };

            return mnu;
        }

        /// <summary>
        /// Starts disabled. A click handler attached in the overloads below fires only after
        /// Enabled is set to true.
        /// </summary>
        public static ToolStripMenuItem NewItemDisabled() => new ToolStripMenuItem { Enabled = false, Padding = Pad };

        public static ToolStripMenuItem NewItemDisabled(EventHandler click)
        {
            var mnu = NewItemDisabled();
            mnu.Click += click;

            return mnu;
        }

        public static ToolStripMenuItem NewItemDisabled(MethodInvoker onClick)
        {
            var mnu = NewItemDisabled();
            mnu.Click += (sender, e) =>
            {
                onClick();
            };

            return mnu;
        }

        public static ToolStripMenuItem NewItem(bool isChecked = false, bool enabled = true) => new ToolStripMenuItem { Checked = isChecked, Enabled = enabled, Padding = Pad };

        /// <summary>
        /// translate defaults to true here, so the text goes through Translate.Trans.Get unless the
        /// caller opts out.
        /// </summary>
        public static ToolStripMenuItem NewItem(string text, bool isChecked = false, bool enabled = true, bool translate = true) => new ToolStripMenuItem { Text = translate ? Translate.Trans.Get(text) : text, Checked = isChecked, Enabled = enabled, Padding = Pad };

        public static ToolStripMenuItem NewItem(string text, Keys shortcutKey, bool translate = true) => new ToolStripMenuItem { Text = translate ? Translate.Trans.Get(text) : text, ShortcutKeys = shortcutKey, Padding = Pad };

        public static ToolStripMenuItem NewItem(string text, ToolStripDropDown tsDropDown, bool translate = true) => new ToolStripMenuItem { Text = translate ? Translate.Trans.Get(text) : text, DropDown = tsDropDown, Padding = Pad };

        /// <summary>
        /// A property rather than a field: each read builds a new separator, so no single instance
        /// is added to more than one place.
        /// </summary>
        public static ToolStripSeparator Separator => new ToolStripSeparator { Padding = Pad };

        /// <summary>
        /// Unlike NewItem, translate defaults to false here. A separator at itemIndex is left
        /// unchanged. The new text is not written to ItemsText, so on a menu without an Updater, a
        /// later UpdateTexts sets the stored text again.
        /// </summary>
        public void SetItem(int itemIndex, string text, bool isChecked = false, bool translate = false)
        {
            var item = Items[itemIndex];
            if (item is ToolStripMenuItem)
            {
                item.Text = translate ? Translate.Trans.Get(text) : text;
                (item as ToolStripMenuItem).Checked = isChecked;
            }
        }

        /// <summary>
        /// Checks only the first menu item whose displayed, possibly translated, Text equals
        /// itemText exactly. Other checks are left alone, and the return value tells whether a
        /// match was found.
        /// </summary>
        public bool CheckItem(string itemText)
        {
            int i = 0;
            var l = Items.Count;
            ToolStripItem item;
            while (i < l)
            {
                item = Items[i];
                if (item is ToolStripMenuItem && item.Text == itemText)
                {
                    (item as ToolStripMenuItem).Checked = true;
                    return true;
                }

                i++;
            }

            return false;
        }

        public void AddSeparator() => Items.Add(Separator);

        public void AddItem(string text, bool isChecked = false, bool enabled = true, bool translate = true) => Items.Add(NewItem(text, isChecked, enabled, translate));

        public int ItemIndex(ToolStripItemClickedEventArgs e) => Items.IndexOf(e.ClickedItem);

        /// <summary>
        /// Returns the stored untranslated source text, not the text on screen; separator slots
        /// from ToolStripMenuItem arrays hold null.
        /// </summary>
        public string ItemText(int index) => ItemsText[index];

        public string ItemText(ToolStripItemClickedEventArgs e) => ItemsText[Items.IndexOf(e.ClickedItem)];

        /// <summary>
        /// The as cast yields null when the last item is a separator.
        /// </summary>
        public ToolStripMenuItem LastItem => Items[Items.Count - 1] as ToolStripMenuItem;

        public ToolStripMenuItem Item(int index) => Items[index] as ToolStripMenuItem;

        public ToolStripMenuItem Item(ToolStripItemClickedEventArgs e) => e.ClickedItem as ToolStripMenuItem;

        /// <summary>
        /// Reads an item's source text as a number, for menus whose source strings are integers;
        /// int.Parse throws FormatException otherwise.
        /// </summary>
        public int ItemIntID(int index) => int.Parse(ItemsText[index]);

        public int ItemIntID(ToolStripItemClickedEventArgs e) => int.Parse(ItemsText[Items.IndexOf(e.ClickedItem)]);

        /// <summary>
        /// The button's Location is in its parent's client coordinates, so converting through the
        /// parent gives the button's screen corner. The menu ends 3 pixels left of the button: a
        /// button at (500, 200) and a menu 120 wide give (377, 200).
        /// </summary>
        public void ShowOnLeft(Button b)
        {
            if (!TimerMenu.Enabled)
            {
                var p = b.Parent.PointToScreen(b.Location);
                Show(new Point(p.X - Width - 3, p.Y));
            }
        }

        /// <summary>
        /// Opens 3 pixels past the button's right edge, with top edges aligned.
        /// </summary>
        public void ShowOnRight(Button b)
        {
            if (!TimerMenu.Enabled)
            {
                var p = b.Parent.PointToScreen(b.Location);
                Show(new Point(p.X + b.Width + 3, p.Y));
            }
        }

        /// <summary>
        /// Puts the menu's right edge 3 pixels past the button's right edge, 3 pixels below it. A
        /// button at (500, 200), 80 by 24, with a menu 120 wide gives (463, 227).
        /// </summary>
        public void ShowOnBottomLeft(Button b)
        {
            if (!TimerMenu.Enabled)
            {
                var p = b.Parent.PointToScreen(b.Location);
                Show(new Point(p.X - Width + b.Width + 3, p.Y + b.Height + 3));
            }
        }

        /// <summary>
        /// Left edges aligned, 3 pixels below the button.
        /// </summary>
        public void ShowOnBottomRight(Button b)
        {
            if (!TimerMenu.Enabled)
            {
                var p = b.Parent.PointToScreen(b.Location);
                Show(new Point(p.X, p.Y + b.Height + 3));
            }
        }

        /// <summary>
        /// Whether the N.SplitDif offset is subtracted or added depends on which of menu and button
        /// is wider. The vertical position is the same as in ShowOnBottomRight.
        /// </summary>
        public void ShowOnBottomCentered(Button b)
        {
            if (!TimerMenu.Enabled)
            {
                var p = b.Parent.PointToScreen(b.Location);
                if (Width > b.Width) Show(new Point(p.X - (N.SplitDif(Width, b.Width) + 3), p.Y + b.Height + 3));
                else Show(new Point(p.X + N.SplitDif(Width, b.Width) + 3, p.Y + b.Height + 3));
            }
        }

        /// <summary>
        /// Items before startIndex keep their check state; separators are skipped.
        /// </summary>
        public void UncheckItems(int startIndex = 0)
        {
            for (int i = startIndex, l = Items.Count; i < l; i++)
            {
                var x = Items[i];
                if (x is ToolStripMenuItem) (x as ToolStripMenuItem).Checked = false;
            }
        }

        /// <summary>
        /// The same startIndex applies to every menu given.
        /// </summary>
        public static void UncheckItems(int startIndex = 0, params ContextMenuStrip[] menus)
        {
            for (int m = 0, l = menus.Length; m < l; m++)
            {
                for (int i = startIndex, l_ = menus[m].Items.Count; i < l_; i++)
                {
                    var x = menus[m].Items[i];
                    if (x is ToolStripMenuItem) (x as ToolStripMenuItem).Checked = false;
                } 
            }
        }

        public static void UncheckItems(params ContextMenuStrip[] menus) => UncheckItems(0, menus);

        public static void SetToShow(params ContextMenuStrip[] menus)
        {
            // Every MenuX already hooks menu_Closing in the constructor, themed or not, and a
            // second hook only enables the same timer again. Plain ContextMenuStrips need it added
            // here to join the reopen guard, whatever the theme setting.
            for (int i = 0, l = menus.Length; i < l; i++)
            {
                if (menus[i] != null) menus[i].Closing += menu_Closing;
            }
        }

        /// <summary>
        /// Static counterparts that work for any ContextMenuStrip and ignore a null menu. They read
        /// TimerMenu without creating it, so some MenuX must have been constructed first.
        /// </summary>
        public static void ShowOnLeft(ContextMenuStrip menu, Button b)
        {
            if (menu != null && !TimerMenu.Enabled)
            {
                var p = b.Parent.PointToScreen(b.Location);
                menu.Show(new Point(p.X - menu.Width - 3, p.Y));
            }
        }

        public static void ShowOnBottomLeft(ContextMenuStrip menu, Button b)
        {
            if (menu != null && !TimerMenu.Enabled)
            {
                var p = b.Parent.PointToScreen(b.Location);
                menu.Show(new Point(p.X - menu.Width + b.Width + 3, p.Y + b.Height + 3));
            }
        }

        public static void ShowOnBottomRight(ContextMenuStrip menu, Button b)
        {
            if (menu != null && !TimerMenu.Enabled)
            {
                var p = b.Parent.PointToScreen(b.Location);
                menu.Show(new Point(p.X, p.Y + b.Height + 3));
            }
        }

        public static void ShowOnBottomCentered(ContextMenuStrip menu, Button b)
        {
            if (menu != null && !TimerMenu.Enabled)
            {
                var p = b.Parent.PointToScreen(b.Location);
                if (menu.Width > b.Width) menu.Show(new Point(p.X - (N.SplitDif(menu.Width, b.Width) + 3), p.Y + b.Height + 3));
                else menu.Show(new Point(p.X + N.SplitDif(menu.Width, b.Width) + 3, p.Y + b.Height + 3));
            }
        }

        /// <summary>
        /// Item-anchored variants: Bounds are relative to the owning strip, so Owner converts them
        /// to screen coordinates. They call SetTimer first because they may run before any MenuX
        /// exists.
        /// </summary>
        public static void ShowOnLeft(ContextMenuStrip menu, ToolStripMenuItem b)
        {
            SetTimer();
            if (menu != null && !TimerMenu.Enabled)
            {
                var p = b.Owner.PointToScreen(b.Bounds.Location);
                menu.Show(new Point(p.X - menu.Width - 3, p.Y));
            }
        }

        public static void ShowOnBottomLeft(ContextMenuStrip menu, ToolStripMenuItem b)
        {
            SetTimer();
            if (menu != null && !TimerMenu.Enabled)
            {
                var p = b.Owner.PointToScreen(b.Bounds.Location);
                menu.Show(new Point(p.X - menu.Width + b.Width + 3, p.Y + b.Height + 3));
            }
        }

        public static void ShowOnBottomRight(ContextMenuStrip menu, ToolStripMenuItem b)
        {
            SetTimer();
            if (menu != null && !TimerMenu.Enabled)
            {
                var p = b.Owner.PointToScreen(b.Bounds.Location);
                menu.Show(new Point(p.X, p.Y + b.Height + 3));
            }
        }

        public static void ShowOnBottomCentered(ContextMenuStrip menu, ToolStripMenuItem b)
        {
            SetTimer();
            if (menu != null && !TimerMenu.Enabled)
            {
                var p = b.Owner.PointToScreen(b.Bounds.Location);
                if (menu.Width > b.Width) menu.Show(new Point(p.X - (N.SplitDif(menu.Width, b.Width) + 3), p.Y + b.Height + 3));
                else menu.Show(new Point(p.X + N.SplitDif(menu.Width, b.Width) + 3, p.Y + b.Height + 3));
            }
        }
    }
}
