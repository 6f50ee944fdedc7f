/*
 * Keeps a registry of styled flat buttons in five parallel lists, so index i in every list
 * describes the same button. Add or AddWithoutText applies the base style and appends one entry to
 * each list. AddWork then attaches click handlers to the most recently added buttons, and the
 * shared Btn_Click runs a button's handler only while its flag is enabled. UpdateColors and
 * UpdateTexts walk the registry to re-apply BtnColors and the translated or custom text, and
 * Cleanup drops buttons that have lost their parent. Every access to the lists happens under
 * UI.Lock.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELRIMEX.Interface
{
	public static class Btn
	{
		/// <summary>
		/// Every add and remove touches all five lists together, so their counts and order must
		/// stay equal, or an IndexOf result from Btns would point at another button's data in the
		/// other four.
		/// </summary>
		private static readonly List<Button> Btns = new List<Button>();
		private static readonly List<bool> BtnsEnabled = new List<bool>();
		private static readonly List<MethodInvoker> BtnsWork = new List<MethodInvoker>();
		private static readonly List<MethodInvoker> BtnsUpdater = new List<MethodInvoker>();
		/// <summary>
		/// Holds the button's text as it was at registration and uses it as the translation key.
		/// AddWithoutText stores null here, so UpdateTexts never overwrites that button's text.
		/// </summary>
		private static readonly List<string> BtnsText = new List<string>();

		public static void Add(params Button[] btns)
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = btns.Length; i < n; i++)
				{
					var btn = btns[i];

					Set(btn);

					btn.ForeColor = BtnColors.ForeColorEnabled;
					btn.FlatAppearance.MouseOverBackColor = BtnColors.MouseOverBackColorEnabled;
					btn.FlatAppearance.BorderColor = BtnColors.BorderColorEnabled;

					// The current text becomes the key, so the button must already carry its
					// source text when Add is called.
					BtnsText.Add(btn.Text);
					BtnsWork.Add(null);
					BtnsUpdater.Add(null);
					BtnsEnabled.Add(true);

					Translate.Trans.Set(btn);

					Btns.Add(btn);
				}
			}
		}

		public static void Add(Button[] btns, params MethodInvoker[] onClick)
		{
			Add(btns);

			if(onClick.Length > 0)
				AddWork(onClick);
		}

		public static void AddWithoutText(params Button[] btns)
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = btns.Length; i < n; i++)
				{
					var btn = btns[i];

					Set(btn);

					btn.ForeColor = BtnColors.ForeColorEnabled;
					btn.FlatAppearance.MouseOverBackColor = BtnColors.MouseOverBackColorEnabled;
					btn.FlatAppearance.BorderColor = BtnColors.BorderColorEnabled;

					BtnsText.Add(null);
					BtnsWork.Add(null);
					BtnsUpdater.Add(null);
					BtnsEnabled.Add(true);

					Btns.Add(btn);
				}
			}
		}

		public static void AddWithoutText(Button[] btns, params MethodInvoker[] onClick)
		{
			AddWithoutText(btns);

			if(onClick.Length > 0)
				AddWork(onClick);
		}

		/// <summary>
		/// Pairs the handlers with the last n registered buttons, counting back from the end: with
		/// 5 buttons and 3 handlers, j starts at 2 and fills indexes 2, 3 and 4. A null handler
		/// leaves that button without work but still advances j, so the later handlers stay aligned
		/// with their buttons.
		/// </summary>
		public static void AddWork(params MethodInvoker[] onClick)
		{
			lock(UI.Lock)
			{
				int n = onClick.Length;
				int l = 0;
				int j = Btns.Count - n;

				while(l < n)
				{
					if(onClick[l] != null)
					{
						BtnsWork[j] = onClick[l];
						Btns[j].Click += Btn_Click;
					}

					l++;
					j++;
				}
			}
		}

		/// <summary>
		/// Disable never sets Control.Enabled, so a disabled button still raises Click; this
		/// BtnsEnabled check is what keeps its work from running.
		/// </summary>
		private static void Btn_Click(object sender, EventArgs e)
		{
			lock(UI.Lock)
			{
				var btn = (Button)sender;

				btn.Parent?.Focus();

				int i = Btns.IndexOf(btn);

				if(i > -1 && BtnsEnabled[i])
					BtnsWork[i]?.Invoke();
			}
		}

		/// <summary>
		/// The updater takes the place of the stored-text translation in both UpdateTexts overloads
		/// and runs once right away. A button that was never registered is ignored.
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
		/// Drops every button whose Parent is null from all five lists at once.
		/// </summary>
		internal static void Cleanup()
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = Btns.Count; i < n; i++)
				{
					if(Btns[i].Parent == null)
					{
						BtnsEnabled.RemoveAt(i);
						BtnsWork.RemoveAt(i);
						BtnsUpdater.RemoveAt(i);
						BtnsText.RemoveAt(i);
						Btns.RemoveAt(i);
						// RemoveAt shifts the next entry down into i, so i and n both step back.
						// With A, B, C and B orphaned, B is removed, i returns to 1, and C is
						// checked there next.
						i--;
						n--;
					}
				}
			}
		}

		/// <summary>
		/// Enabled re-enters UI.Lock from inside this loop, which works because lock is re-entrant
		/// on the same thread.
		/// </summary>
		internal static void UpdateColors()
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = Btns.Count; i < n; i++)
				{
					var btn = Btns[i];

					btn.BackColor = BtnColors.BackColor;
					// This overwrites any color set earlier through SetMouseDownBackColor.
					btn.FlatAppearance.MouseDownBackColor = BtnColors.MouseDownBackColor;

					if(Enabled(btn))
					{
						btn.ForeColor = BtnColors.ForeColorEnabled;
						btn.FlatAppearance.MouseOverBackColor = BtnColors.MouseOverBackColorEnabled;
						btn.FlatAppearance.BorderColor = BtnColors.BorderColorEnabled;
					}
					else
					{
						btn.ForeColor = BtnColors.ForeColorDisabled;
						btn.FlatAppearance.MouseOverBackColor = BtnColors.MouseOverBackColorDisabled;
						btn.FlatAppearance.BorderColor = BtnColors.BorderColorDisabled;
					}
				}
			}
		}

		internal static void UpdateTexts()
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = Btns.Count; i < n; i++)
				{
					// An updater takes priority; otherwise a non-empty stored key is translated
					// again.
					if(BtnsUpdater[i] == null)
					{
						if(Str.NotEmpty(BtnsText[i]))
							Btns[i].Text = Translate.Trans.Get(BtnsText[i]);
					}
					else
						BtnsUpdater[i].Invoke();
				}
			}
		}

		public static void UpdateTexts(params Button[] btns)
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = btns.Length; i < n; i++)
				{
					int index = Btns.IndexOf(btns[i]);

					if(index > -1)
					{
						if(BtnsUpdater[index] == null)
						{
							if(Str.NotEmpty(BtnsText[index]))
								Btns[index].Text = Translate.Trans.Get(BtnsText[index]);
						}
						else
							BtnsUpdater[index].Invoke();
					}
				}
			}
		}

		/// <summary>
		/// An unregistered button counts as enabled here and also as disabled in Disabled, so the
		/// two are not opposites for such a button.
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

		private static void Set(Button b)
		{
			b.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			b.AutoSize = true;
			b.FlatStyle = FlatStyle.Flat;
			b.BackColor = BtnColors.BackColor;
			b.FlatAppearance.MouseDownBackColor = BtnColors.MouseDownBackColor;
		}

		public static void Set(Button b, bool enable)
		{
			if(enable)
				Enable(b);
			else
				Disable(b);
		}

		/// <summary>
		/// This loop runs outside UI.Lock, but each Enable or Disable call takes the lock itself.
		/// </summary>
		public static void Set(bool enable, params Button[] btns)
		{
			for(int j = 0, n = btns.Length; j < n; j++)
			{
				if(enable)
					Enable(btns[j]);
				else
					Disable(btns[j]);
			}
		}

		/// <summary>
		/// Null entries are skipped. A registered button gets its flag set. An unregistered one
		/// only gets the base style and colors and stays untracked.
		/// </summary>
		public static void Enable(params Button[] btns)
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = btns.Length; i < n; i++)
				{
					var btn = btns[i];

					if(btn != null)
					{
						int index = Btns.IndexOf(btn);

						if(index < 0)
							Set(btn);
						else
							BtnsEnabled[index] = true;

						btn.ForeColor = BtnColors.ForeColorEnabled;
						btn.FlatAppearance.MouseOverBackColor = BtnColors.MouseOverBackColorEnabled;
						btn.FlatAppearance.BorderColor = BtnColors.BorderColorEnabled;
					}
				}
			}
		}

		/// <summary>
		/// Mirrors Enable with the disabled colors. Only the flag and the colors change, not
		/// Control.Enabled.
		/// </summary>
		public static void Disable(params Button[] btns)
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = btns.Length; i < n; i++)
				{
					var btn = btns[i];

					if(btn != null)
					{
						int index = Btns.IndexOf(btn);

						if(index < 0)
							Set(btn);
						else
							BtnsEnabled[index] = false;

						btn.ForeColor = BtnColors.ForeColorDisabled;
						btn.FlatAppearance.MouseOverBackColor = BtnColors.MouseOverBackColorDisabled;
						btn.FlatAppearance.BorderColor = BtnColors.BorderColorDisabled;
					}
				}
			}
		}

		public static void Hide(params Button[] btns)
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = btns.Length; i < n; i++)
					btns[i].Hide();
			}
		}

		public static void Show(params Button[] btns)
		{
			lock(UI.Lock)
			{
				for(int i = 0, n = btns.Length; i < n; i++)
					btns[i].Show();
			}
		}

		/// <summary>
		/// Skips nulls and does not take UI.Lock.
		/// </summary>
		public static void SetMouseDownBackColor(System.Drawing.Color c, params Button[] btns)
		{
			for(int i = 0, n = btns.Length; i < n; i++)
			{
				if(btns[i] != null)
					btns[i].FlatAppearance.MouseDownBackColor = c;
			}
		}
	}
}
