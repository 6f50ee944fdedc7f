/*
 * Keeps a shared registry of flat-styled buttons and paints each one for its enabled and checked
 * state, its text language and its click work. Registration through Add or AddWithoutText appends
 * one entry per button to six parallel lists. AddWork and AddUpdater then fill entries in place.
 * Enable, Disable, Check and Uncheck change the stored flags and repaint at once. UpdateColors and
 * UpdateTexts repaint or retranslate every registered button, and Cleanup drops buttons whose
 * parent is gone. Every access to the lists is made under UI.Lock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELRIMEX.Interface
{
	public static class CBtn
	{
		/// <summary>
		/// The six lists are parallel, so index i in each belongs to the same button; every insert
		/// and removal must touch all six to keep them aligned.
		/// </summary>
		private static readonly List<Button> Btns             = new List<Button>();
		private static readonly List<bool> BtnsEnabled        = new List<bool>();
		private static readonly List<bool> BtnsChecked        = new List<bool>();
		private static readonly List<MethodInvoker> BtnsWork  = new List<MethodInvoker>();
		private static readonly List<MethodInvoker> BtnsUpdater  = new List<MethodInvoker>();
		/// <summary>
		/// Holds the text a button had when registered, which UpdateTexts uses as the key for
		/// Translate.Trans.Get; null means the text is never replaced from here.
		/// </summary>
		private static readonly List<string> BtnsText         = new List<string>();

		/// <summary>
		/// Registers each button as enabled, unchecked, with no click work and no updater, and
		/// keeps its current text for later translation.
		/// </summary>
		public static void Add(params Button[] btns)
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = btns.Length; i < iEnd; i++)
				{
					Button b = btns[i];
					Set(b);
					b.ForeColor = CBtnColors.ForeColorEnabled;
					b.FlatAppearance.MouseOverBackColor = CBtnColors.MouseOverBackColorEnabled;
					b.FlatAppearance.BorderColor = CBtnColors.BorderColorEnabled;
					BtnsText.Add(b.Text);
					BtnsWork.Add(null);
					BtnsUpdater.Add(null);
					BtnsEnabled.Add(true);
					BtnsChecked.Add(false);
					Translate.Trans.Set(b);
					Btns.Add(b);
				}
		}

		/// <summary>
		/// The handlers pair with the buttons just appended, because AddWork counts back from the
		/// end of the registry.
		/// </summary>
		public static void Add(Button[] btns, params MethodInvoker[] onClick)
		{
			Add(btns);
			if(onClick.Length > 0)
				AddWork(onClick);
		}

		/// <summary>
		/// Like Add, but stores null text and skips Translate.Trans.Set, so UpdateTexts leaves
		/// these buttons' text alone unless an updater is attached.
		/// </summary>
		public static void AddWithoutText(params Button[] btns)
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = btns.Length; i < iEnd; i++)
				{
					Button b = btns[i];
					Set(b);
					b.ForeColor = CBtnColors.ForeColorEnabled;
					b.FlatAppearance.MouseOverBackColor = CBtnColors.MouseOverBackColorEnabled;
					b.FlatAppearance.BorderColor = CBtnColors.BorderColorEnabled;
					BtnsText.Add(null);
					BtnsWork.Add(null);
					BtnsUpdater.Add(null);
					BtnsEnabled.Add(true);
					BtnsChecked.Add(false);
					Btns.Add(b);
				}
		}

		public static void AddWithoutText(Button[] btns, params MethodInvoker[] onClick)
		{
			AddWithoutText(btns);
			if(onClick.Length > 0)
				AddWork(onClick);
		}

		/// <summary>
		/// Handlers go to the last onClick.Length registered buttons in order: with 5 buttons
		/// registered and 2 handlers, j starts at 3 and they land at indexes 3 and 4.
		/// </summary>
		public static void AddWork(params MethodInvoker[] onClick)
		{
			lock(UI.Lock)
			{
				int iEnd = onClick.Length;
				int i = 0, j = Btns.Count - iEnd;
				while(i < iEnd)
				{
					if(onClick[i] != null)
					{
						BtnsWork[j] = onClick[i];
						// Only a non-null handler subscribes Btn_Click, so a null entry leaves
						// that button with no click work.
						Btns[j].Click += Btn_Click;
					}
					i++;
					j++;
				}
			}
		}

		/// <summary>
		/// One handler serves every registered button; it finds the button's index by reference and
		/// runs that entry's work.
		/// </summary>
		private static void Btn_Click(object sender, EventArgs e)
		{
			lock(UI.Lock)
			{
				Button b = (Button)sender;
				b.Parent?.Focus();
				int i = Btns.IndexOf(b);
				// The control's own Enabled property is never changed here, so a "disabled" button
				// still raises Click and this flag is what stops its work.
				if(BtnsEnabled[i])
					BtnsWork[i].Invoke();
			}
		}

		/// <summary>
		/// Runs the updater once straight away, so the button's text is set without waiting for the
		/// next UpdateTexts; a button not in the registry is ignored.
		/// </summary>
		public static void AddUpdater(Button b, MethodInvoker updater)
		{
			lock(UI.Lock)
			{
				int i = Btns.IndexOf(b);
				if(i > -1)
				{
					BtnsUpdater[i] = updater;
					updater.Invoke();
				}
			}
		}

		/// <summary>
		/// Removes buttons that have lost their parent, and their click handler with them;
		/// stepping i and iEnd back keeps the scan from skipping the next entry.
		/// </summary>
		internal static void Cleanup()
		{
			lock(UI.Lock)
			{
				for(int i = 0, iEnd = Btns.Count; i < iEnd; i++)
				{
					if(Btns[i].Parent == null)
					{
						Btns[i].Click -= Btn_Click;
						BtnsEnabled.RemoveAt(i);
						BtnsChecked.RemoveAt(i);
						BtnsWork.RemoveAt(i);
						BtnsUpdater.RemoveAt(i);
						BtnsText.RemoveAt(i);
						Btns.RemoveAt(i);
						i--;
						iEnd--;
					}
				}
			}
		}

		internal static void UpdateColors()
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = Btns.Count; i < iEnd; i++)
				{
					Button b = Btns[i];
					b.BackColor = CBtnColors.BackColor;
					b.FlatAppearance.MouseDownBackColor = CBtnColors.MouseDownBackColor;
					// Enabled and Checked take UI.Lock again from inside this loop; the lock
					// statement is re-entrant on the same thread.
					if(Enabled(b))
					{
						b.ForeColor = CBtnColors.ForeColorEnabled;
						b.FlatAppearance.MouseOverBackColor = CBtnColors.MouseOverBackColorEnabled;
						b.FlatAppearance.BorderColor = Checked(b) ? CBtnColors.BorderColorCheckedEnabled : CBtnColors.BorderColorEnabled;
					}
					else
					{
						b.ForeColor = CBtnColors.ForeColorDisabled;
						b.FlatAppearance.MouseOverBackColor = CBtnColors.MouseOverBackColorDisabled;
						b.FlatAppearance.BorderColor = Checked(b) ? CBtnColors.BorderColorCheckedDisabled : CBtnColors.BorderColorDisabled;
					}
				}
		}

		/// <summary>
		/// An updater takes precedence over the stored text; with neither, the button's text stays
		/// as it is.
		/// </summary>
		internal static void UpdateTexts()
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = Btns.Count; i < iEnd; i++)
				{
					MethodInvoker updater = BtnsUpdater[i];
					if(updater == null)
					{
						if(Str.NotEmpty(BtnsText[i]))
							Btns[i].Text = Translate.Trans.Get(BtnsText[i]);
					}
					else updater.Invoke();
				}
		}

		/// <summary>
		/// Same rule as the full pass, limited to the given buttons; unregistered ones are skipped.
		/// </summary>
		public static void UpdateTexts(params Button[] btns)
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = btns.Length; i < iEnd; i++)
				{
					int index = Btns.IndexOf(btns[i]);
					if(index > -1)
					{
						MethodInvoker updater = BtnsUpdater[index];
						if(updater == null)
						{
							if(Str.NotEmpty(BtnsText[index]))
								Btns[index].Text = Translate.Trans.Get(BtnsText[index]);
						}
						else updater.Invoke();
					}
				}
		}

		/// <summary>
		/// A button not in the registry answers true here, and also in Disabled.
		/// </summary>
		public static bool Enabled(Button b)
		{
			lock(UI.Lock)
			{
				int i = Btns.IndexOf(b);
				return i < 0 || BtnsEnabled[i];
			}
		}

		public static bool Disabled(Button b)
		{
			lock(UI.Lock)
			{
				int i = Btns.IndexOf(b);
				return i < 0 || !BtnsEnabled[i];
			}
		}

		/// <summary>
		/// A button not in the registry answers true here, and also in Unchecked.
		/// </summary>
		public static bool Checked(Button b)
		{
			lock(UI.Lock)
			{
				int i = Btns.IndexOf(b);
				return i < 0 || BtnsChecked[i];
			}
		}

		public static bool Unchecked(Button b)
		{
			lock(UI.Lock)
			{
				int i = Btns.IndexOf(b);
				return i < 0 || !BtnsChecked[i];
			}
		}

		/// <summary>
		/// Applies only the layout and the state-independent colors; callers paint the enabled,
		/// checked and border colors afterwards.
		/// </summary>
		private static void Set(Button b)
		{
			b.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			b.AutoSize = true;
			b.FlatStyle = FlatStyle.Flat;
			b.BackColor = CBtnColors.BackColor;
			b.FlatAppearance.MouseDownBackColor = CBtnColors.MouseDownBackColor;
		}

		public static void Set(Button b, bool check)
		{
			if(check)
				Check(b);
			else
				Uncheck(b);
		}

		/// <summary>
		/// Enable or Disable runs first so that, when Check or Uncheck flips the state, it picks
		/// the border from the updated enabled flag.
		/// </summary>
		public static void Set(Button b, bool check, bool enable)
		{
			if(enable)
				Enable(b);
			else
				Disable(b);
			if(check)
				Check(b);
			else
				Uncheck(b);
		}

		public static void EnableUncheck(params Button[] btns)
		{
			Enable(btns);
			Uncheck(btns);
		}

		public static void UncheckDisable(params Button[] btns)
		{
			Uncheck(btns);
			Disable(btns);
		}

		/// <summary>
		/// Null entries are skipped, so a caller may pass buttons that may not exist yet.
		/// </summary>
		public static void Enable(params Button[] btns)
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = btns.Length; i < iEnd; i++)
				{
					Button btn = btns[i];
					if(btn != null)
					{
						int index = Btns.IndexOf(btn);
						// An unregistered button gets the base style but no stored flag; since
						// Checked answers true for it, it gets the checked-enabled border.
						if(index < 0)
							Set(btn);
						else
							BtnsEnabled[index] = true;
						btn.ForeColor = CBtnColors.ForeColorEnabled;
						btn.FlatAppearance.MouseOverBackColor = CBtnColors.MouseOverBackColorEnabled;
						btn.FlatAppearance.BorderColor = Checked(btn) ? CBtnColors.BorderColorCheckedEnabled : CBtnColors.BorderColorEnabled;
					}
				}
		}

		public static void Disable(params Button[] btns)
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = btns.Length; i < iEnd; i++)
				{
					Button btn = btns[i];
					if(btn != null)
					{
						int index = Btns.IndexOf(btn);
						if(index < 0)
							Set(btn);
						else
							BtnsEnabled[index] = false;
						btn.ForeColor = CBtnColors.ForeColorDisabled;
						btn.FlatAppearance.MouseOverBackColor = CBtnColors.MouseOverBackColorDisabled;
						btn.FlatAppearance.BorderColor = Checked(btn) ? CBtnColors.BorderColorCheckedDisabled : CBtnColors.BorderColorDisabled;
					}
				}
		}

		/// <summary>
		/// Only toggles visibility and leaves the registry flags alone; entries are not
		/// null-checked here.
		/// </summary>
		public static void Hide(params Button[] btns)
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = btns.Length; i < iEnd; i++)
					btns[i].Hide();
		}

		public static void Show(params Button[] btns)
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = btns.Length; i < iEnd; i++)
					btns[i].Show();
		}

		/// <summary>
		/// A registered button is repainted only when its flag actually flips from unchecked; the
		/// border color then follows its stored enabled flag.
		/// </summary>
		public static void Check(params Button[] btns)
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = btns.Length; i < iEnd; i++)
				{
					Button btn = btns[i];
					if(btn != null)
					{
						int index = Btns.IndexOf(btn);
						// An unregistered button just gets the checked border, with no state
						// recorded.
						if(index < 0)
							btn.FlatAppearance.BorderColor = CBtnColors.BorderColorCheckedEnabled;
						else if(!BtnsChecked[index])
						{
							BtnsChecked[index] = true;
							btn.FlatAppearance.BorderColor = BtnsEnabled[index] ? CBtnColors.BorderColorCheckedEnabled : CBtnColors.BorderColorCheckedDisabled;
						}
					}
				}
		}

		/// <summary>
		/// Mirrors Check: a registered button is repainted only when it was checked, and an
		/// unregistered one just gets the plain enabled border.
		/// </summary>
		public static void Uncheck(params Button[] btns)
		{
			lock(UI.Lock)
				for(int i = 0, iEnd = btns.Length; i < iEnd; i++)
				{
					Button btn = btns[i];
					if(btn != null)
					{
						int index = Btns.IndexOf(btn);
						if(index < 0)
							btn.FlatAppearance.BorderColor = CBtnColors.BorderColorEnabled;
						else if(BtnsChecked[index])
						{
							BtnsChecked[index] = false;
							btn.FlatAppearance.BorderColor = BtnsEnabled[index] ? CBtnColors.BorderColorEnabled : CBtnColors.BorderColorDisabled;
						}
					}
				}
		}
	}
}
