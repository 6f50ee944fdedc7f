/*
 * Keeps a registry of WinForms labels so their colours and translated texts can be reapplied
 * together. Five lists run in parallel: a label's index in Labs is also its index for the stored
 * text, updater, coloured flag and error flag, so every add and removal touches all five. Labels
 * are registered with Add or AddWithoutText. Set, Reset, AddUpdater and UpdateTexts(labels) find
 * them by IndexOf, while UpdateColors and UpdateTexts() replay the stored state for every entry.
 * Every list access happens under UI.Lock.
 */
using PELRIMEX.Threads;
using PELRIMEX.Translate;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


namespace PELRIMEX.Interface
{
    public static class Lab
    {
        /// <summary>
        /// LabsText holds the untranslated text that UpdateTexts passes to Trans.Get.
        /// </summary>
        static readonly List<Label> Labs = new List<Label>();
        static readonly List<bool> LabsColored = new List<bool>();
        static readonly List<bool> LabsErrorColors = new List<bool>();
        static readonly List<MethodInvoker> LabsUpdater = new List<MethodInvoker>();
        static readonly List<string> LabsText = new List<string>();

        /// <summary>
        /// Styles each label flat with no border, takes colours from LabColors or GridColors
        /// according to colored, and appends one entry to every list. The text is captured before
        /// Trans.Set runs, so later refreshes start from the text the label had when added. Adding
        /// a label twice makes a second entry, and IndexOf lookups only ever reach the first.
        /// </summary>
        public static void Add(bool colored, params Label[] labs)
        {
            lock (UI.Lock)
            {
                for (int i = 0, len = labs.Length; i < len; i++)
                {
                    var lab = labs[i];

                    lab.FlatStyle = FlatStyle.Flat;
                    lab.BorderStyle = BorderStyle.None;

                    lab.ForeColor = colored ? LabColors.ForeColor : GridColors.ForeColor;
                    lab.BackColor = colored ? LabColors.BackColor : Color.Transparent;

                    LabsText.Add(lab.Text);
                    LabsUpdater.Add(null);
                    LabsColored.Add(colored);
                    LabsErrorColors.Add(false);

                    Trans.Set(lab);
                    Labs.Add(lab);
                }
            }
        }
        /// <summary>
        /// Same as Add, but stores an empty text and skips Trans.Set, so UpdateTexts leaves the
        /// label's text alone unless an updater is attached.
        /// </summary>
        public static void AddWithoutText(bool colored, params Label[] labs)
        {
            lock (UI.Lock)
            {
                for (int i = 0, len = labs.Length; i < len; i++)
                {
                    var lab = labs[i];
                    lab.FlatStyle = FlatStyle.Flat;
                    lab.BorderStyle = BorderStyle.None;

                    lab.ForeColor = colored ? LabColors.ForeColor : GridColors.ForeColor;
                    lab.BackColor = colored ? LabColors.BackColor : Color.Transparent;

                    LabsText.Add(Str.Empty);
                    LabsUpdater.Add(null);
                    LabsErrorColors.Add(false);
                    LabsColored.Add(colored);

                    Labs.Add(lab);
                }
            }
        }

        /// <summary>
        /// The label must already be registered: IndexOf returns -1 for an unknown label and the
        /// list indexer then throws. The updater runs once right away, still under UI.Lock, and
        /// again on each UpdateTexts call in place of the stored text.
        /// </summary>
        public static void AddUpdater(Label lab, MethodInvoker updater)
        {
            lock (UI.Lock)
            {
                LabsUpdater[Labs.IndexOf(lab)] = updater;
                updater();
            }
        }

        /// <summary>
        /// Drops each label that no longer has a parent, removing its entry from all five lists at
        /// the same index. After a removal, i and len are stepped back so the entry that shifts
        /// into slot i is not skipped.
        /// </summary>
        internal static void Cleanup()
        {
            lock (UI.Lock)
            {
                for (int i = 0, len = Labs.Count; i < len; i++)
                {
                    if (Labs[i].Parent == null)
                    {
                        LabsUpdater.RemoveAt(i);
                        LabsText.RemoveAt(i);
                        LabsColored.RemoveAt(i);
                        LabsErrorColors.RemoveAt(i);
                        Labs.RemoveAt(i);
                        i--;
                        len--;
                    }
                }
            }
        }
        /// <summary>
        /// Reapplies colours from the stored flags. The error flag only matters for coloured
        /// labels; uncoloured ones get the grid foreground on a transparent background.
        /// </summary>
        internal static void UpdateColors()
        {
            lock (UI.Lock)
            {
                for (int i = 0, len = Labs.Count; i < len; i++)
                {
                    var lab = Labs[i];
                    if (LabsColored[i])
                    {
                        if (LabsErrorColors[i])
                        {
                            lab.ForeColor = LabColors.ErrorForeColor;
                            lab.BackColor = LabColors.ErrorBackColor;
                        }
                        else
                        {
                            lab.ForeColor = LabColors.ForeColor;
                            lab.BackColor = LabColors.BackColor;
                        }
                    }
                    else
                    {
                        lab.ForeColor = GridColors.ForeColor;
                        lab.BackColor = Color.Transparent;
                    }
                }
            }
        }
        /// <summary>
        /// For each entry, an updater takes priority when set; otherwise a non-empty stored text is
        /// run through Trans.Get again and written to the label.
        /// </summary>
        internal static void UpdateTexts()
        {
            lock (UI.Lock)
            {
                for (int i = 0, len = Labs.Count; i < len; i++)
                {
                    if (LabsUpdater[i] != null)
                    {
                        LabsUpdater[i]();
                    }
                    else if (!Str.IsEmpty(LabsText[i]))
                    {
                        Labs[i].Text = Trans.Get(LabsText[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Same refresh limited to the given labels; labels that were never registered are skipped.
        /// </summary>
        public static void UpdateTexts(params Label[] labs)
        {
            lock (UI.Lock)
            {
                for (int i = 0, len = labs.Length; i < len; i++)
                {
                    int index = Labs.IndexOf(labs[i]);
                    if (index > -1)
                    {
                        if (LabsUpdater[index] != null)
                        {
                            LabsUpdater[index]();
                        }
                        else if (!Str.IsEmpty(LabsText[index]))
                        {
                            Labs[index].Text = Trans.Get(LabsText[index]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Styling is applied even to an unregistered label, but only a registered one has its
        /// flags stored, so only those keep these colours when UpdateColors runs.
        /// </summary>
        public static void Set(Label lab, bool colored, bool errorColors)
        {
            lock (UI.Lock)
            {
                lab.FlatStyle = FlatStyle.Flat;
                lab.BorderStyle = BorderStyle.None;

                int index = Labs.IndexOf(lab);
                if (index > -1)
                {
                    LabsColored[index] = colored;
                    LabsErrorColors[index] = errorColors;
                }

                if (colored)
                {
                    lab.ForeColor = errorColors ? LabColors.ErrorForeColor : LabColors.ForeColor;
                    lab.BackColor = errorColors ? LabColors.ErrorBackColor : LabColors.BackColor;
                }
                else
                {
                    lab.ForeColor = GridColors.ForeColor;
                    lab.BackColor = Color.Transparent;
                }
            }
        }
        /// <summary>
        /// Each call to Set takes UI.Lock on its own, so other threads can run between labels.
        /// </summary>
        public static void Set(bool colored, bool errorColors, params Label[] labs)
        {
            for (int i = 0, len = labs.Length; i < len; i++)
            {
                Set(labs[i], colored, errorColors);
            }
        }


        /// <summary>
        /// Clears both stored flags, so UpdateColors keeps the label uncoloured from now on.
        /// </summary>
        public static void Reset(Label lab)
        {
            lock (UI.Lock)
            {
                int index = Labs.IndexOf(lab);
                if (index > -1)
                {
                    LabsColored[index] = false;
                    LabsErrorColors[index] = false;
                }
                lab.ForeColor = GridColors.ForeColor;
                lab.BackColor = Color.Transparent;
            }
        }
        public static void Reset(params Label[] labs)
        {
            for (int i = 0, len = labs.Length; i < len; i++)
            {
                Reset(labs[i]);
            }
        }

        /// <summary>
        /// Hide and Show act on any label, registered or not, and leave the lists untouched.
        /// </summary>
        public static void Hide(params Label[] labs)
        {
            lock (UI.Lock)
            {
                for (int i = 0, len = labs.Length; i < len; i++)
                {
                    labs[i].Hide();
                }
            }
        }
        public static void Show(params Label[] labs)
        {
            lock (UI.Lock)
            {
                for (int i = 0, len = labs.Length; i < len; i++)
                {
                    labs[i].Show();
                }
            }
        }
    }

}
