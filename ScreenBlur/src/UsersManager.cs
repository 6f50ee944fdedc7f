/*
 * Manages the administrator, user and guest credentials: it loads them from binary files, lets the
 * admin edit users and guests as text lines in two rich text boxes, and checks typed passwords to
 * unlock the screen or allow actions. Update parses the box lines and rejects invalid edits. It
 * then asks for passwords for new or re-entered users through FormPass dialogs, writes the binary
 * files, and keeps one "<name>.txt" disable-time file per account in step. When temporary
 * passwords are on, those text files hold the time after which an account stops unlocking;
 * ReadDisableAt and CheckDisableAt compare it with LastUserThatUnlocked.
 * Program.PassDialogsShowing is raised while dialogs or bulk updates run, and the disable-time
 * readers and checks return early while it is set.
 */
using System;
using PELRIMEX;
using PELRIMEX.Hash;
using PELRIMEX.IO;
using PELRIMEX.Interface;
using PELRIMEX.Translate;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ScreenBlur
{
	/// <summary>
	/// Users, Guests and Admin are mutated in place by the readers; Update swaps in new Users and
	/// Guests lists only after their files were written.
	/// </summary>
	internal sealed class UsersManager
	{
		/// <summary>
		/// Read takes exactly this many bytes for every stored hash, the admin's included.
		/// </summary>
		private const int HashSize = 36;

		/// <summary>
		/// Array of users loaded from RTBox. The values may look like "#ID-001 John Doe".
		/// </summary>
		private List<string> GetUsers(string[] lines, out int count)
		{
			// Keeps each non-blank line trimmed but otherwise as typed, "#ID-" prefix included;
			// count always equals the returned list's Count.
			List<string> users = new List<string>();
			string line;
			for (int i = 0; i < lines.Length; i++)
			{
				if ((line = lines[i].Trim()).NotEmpty())
				{
					users.Add(line);
				}
			}
			count = users.Count;
			return users;
		}

		/// <summary>
		/// Array of guests loaded from RTBox.
		/// </summary>
		private List<Guest> GetGuests(string[] lines, out int count)
		{
			List<Guest> guests = new List<Guest>();
			string line;
			for (int i = 0, len = lines.Length; i < len; i++)
			{
				if ((line = lines[i].Trim()).NotEmpty())
				{
					// One part is a name only, two parts are name and password, and more parts
					// mean the password itself contains spaces.
					string[] parts = Str.Split(line);
					switch (parts.Length)
					{
						case 1:
							guests.Add(new Guest() { Name = parts[0] });
							break;
						case 2:
							guests.Add(new Guest() { Name = parts[0], Pass = parts[1] });
							break;
						default:
							// The password is everything after the first separator of the
							// untrimmed line, so "bob my secret" gives name "bob" and password "my
							// secret".
							guests.Add(new Guest() { Name = parts[0], Pass = lines[i].Substring(lines[i].IndexOf(Str.SP) + 1) });
							break;
					}
				}
			}
			count = guests.Count;
			return guests;
		}

		public bool Update(RichTextBox rtboxUsers, RichTextBox rtboxGuests)
		{
			// Every validation failure goes through here: the message is shown, PassDialogsShowing
			// is cleared so the disable-time readers resume, and false is returned to Update's
			// caller.
			bool Cancel(string message)
			{
				UI.Say(message);
				Program.PassDialogsShowing = false;
				return false;
			}
			List<string> newUsers = GetUsers(RTBox.GetTextLines(rtboxUsers, true), out int newUsersLen);
			List<Guest> newGuests = GetGuests(RTBox.GetTextLines(rtboxGuests, true), out int newGuestsLen);
			string oc = Trans.Get("Operation cancelled.");
			string TooLongMessage(string message, string name) => Str.Join(oc, Str.NL, Trans.Get(message), Str.SP, Trans.Get("Maximum length is:"), Str.SP, Program.MaxPassLen.ToString(), Str.NL, Trans.Get("Name:"), Str.SP, name);
			// "#ID-001 John Doe" parses the three characters after "#ID-" ("001") as id 1 and
			// returns name "John Doe"; a line without the prefix returns itself as name, id -1 and
			// false.
			static bool ParseUser(string user, out string name, out int id)
			{
				if (user.StartsWith("#ID-") && N.Parse(user.Substring(4, 3), out id))
				{
					name = user.Substring(7).Trim();
					return true;
				}
				name = user;
				id = -1;
				return false;
			}
			static string GetUserName(string user)
			{
				ParseUser(user, out string name, out int id);
				return name;
			}
			// Matches names case-insensitively with IDs stripped, and returns the name as typed in
			// the box.
			bool FindNewUser(string find, out string found)
			{
				for (int i = 0; i < newUsersLen; i++)
				{
					string user = GetUserName(newUsers[i]);
					if (user.Equal(find, true))
					{
						found = user;
						return true;
					}
				}
				found = Str.Empty;
				return false;
			}
			// The line itself is counted, so one other line with the same name (ignoring case and
			// ID) makes the count reach 2 and returns true.
			bool HasDuplicateName(string find)
			{
				find = GetUserName(find);
				int duplicates = 0;
				for (int i = 0; i < newUsersLen; i++)
				{
					if (GetUserName(newUsers[i]).Equal(find, true))
					{
						duplicates++;
						if (duplicates > 1)
						{
							return true;
						}
					}
				}
				return false;
			}
			// Lines without an "#ID-" prefix never count as ID duplicates.
			bool HasDuplicateID(string find, out int dupID)
			{
				if (ParseUser(find, out string name, out int id))
				{
					int duplicates = 0;
					for (int i = 0; i < newUsersLen; i++)
					{
						if (ParseUser(newUsers[i], out name, out int newID) && newID == id)
						{
							duplicates++;
							if (duplicates > 1)
							{
								dupID = newID;
								return true;
							}
						}
					}
				}
				dupID = -1;
				return false;
			}
			// Write stores the user count in one byte, so more than 255 lines are refused; 260
			// lines would report 5 to remove.
			if (newUsersLen > 255)
			{
				return Cancel(Str.Join(oc, Str.NL, Trans.Get("Too many users. Maximum number of users is:"), " 255", Str.NL, Trans.Get("Number of users to remove:"), Str.SP, (newUsersLen - 255).ToString()));
			}
			// User names are held to the same maximum as passwords.
			for (int i = 0; i < newUsersLen; i++)
			{
				string userName = GetUserName(newUsers[i]);
				if (userName.Length > Program.MaxPassLen)
				{
					return Cancel(TooLongMessage("User name is too long.", userName));
				}
			}
			for (int i = 0; i < newGuestsLen; i++)
			{
				var guest = newGuests[i];
				string gName = guest.Name;
				string gPass = guest.Pass;
				if (gName.Length > Program.MaxPassLen)
				{
					return Cancel(TooLongMessage("Guest name is too long.", gName));
				}
				if (gPass.Length > Program.MaxPassLen)
				{
					return Cancel(TooLongMessage("Guest password is too long.", gName));
				}
			}
			// The administrator name is reserved for both users and guests, compared ignoring
			// case.
			if (FindNewUser(AdminName, out string foundUser))
			{
				return Cancel(Str.Join(oc, Str.NL, "User name \"", foundUser, "\" is reserved. Use a different name."));
			}
			else
			{
				for (int i = 0; i < newGuestsLen; i++)
				{
					var guest = newGuests[i];
					string user = guest.Name;
					if (user.Equal(AdminName, true))
					{
						return Cancel(Str.Join(oc, Str.NL, "Guest name \"", user, "\" is reserved. Use a different name."));
					}
				}
			}
			// For each line the name check runs before the ID check, and the first offending line
			// decides the message.
			for (int i = 0; i < newUsersLen; i++)
			{
				if (HasDuplicateName(newUsers[i]))
				{
					return Cancel(Str.Join(oc, Str.NL, "User \"", GetUserName(newUsers[i]), "\" has duplicates."));
				}
				else if (HasDuplicateID(newUsers[i], out int dupID))
				{
					return Cancel(Str.Join(oc, Str.NL, "User with #ID-", dupID.ToString("000"), " has duplicates."));
				}
			}
			// A name may belong to a user or a guest, not both.
			for (int i = 0; i < newGuestsLen; i++)
			{
				if (FindNewUser(newGuests[i].Name, out string found))
				{
					return Cancel(Str.Join(oc, Str.NL, "Name \"", found, "\" is used by both a user and a guest."));
				}
			}

			// Create a copy of the users list:
			List<User> users = new List<User>();
			// The edits are applied to a copy, so Users stays unchanged if a password dialog is
			// cancelled or the write fails.
			for (int i = 0, ln = Users.Count; i < ln; i++)
			{
				User f = Users[i];
				users.Add(new User() { Name = f.Name, PassLen = f.PassLen, FirstChar = f.FirstChar, Hash = f.Hash, DisableAt = f.DisableAt });
			}
			// These counters drive UsersChanged and the closing summary.
			int usersAdded = 0;
			int usersPassChanged = 0;
			int usersRenamed = 0;
			int usersRemoved = 0;
			// Old name to new name of each renamed user, so its disable-time file is renamed with it.
			Dictionary<string, string> renamedUsers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			/* Users group ************************************************************************/

			Program.PassDialogsShowing = true;
			int i_users = 0;
			// IDs in the box are the 1-based positions from GetUsersText, so i_newUsers advances
			// once per original user, even when one is removed. With users A, B, C and box lines
			// "#ID-001 A" and "#ID-003 C", ID 1 keeps A, ID 2 is absent and "B" is not in the box
			// so B is removed, and ID 3 then matches C, now at index 1.
			for (int i_newUsers = 1, users_len = users.Count; i_users < users_len; i_newUsers++)
			{
				var user = users[i_users];
				if (FindNewUserByID(i_newUsers, out string newName)) // The user exists in the list:
				{
					if (user.Name != newName)
					{
						// Keyed by the old name, so the old name's disable-time file can be found
						// and renamed after the write.
						renamedUsers[user.Name] = newName;
						user.Name = newName;
						usersRenamed++;
					}
				}
				else if (FindNewUser(user.Name, out string found))
				{
					// A known name typed without its ID asks for a new password; a cancelled
					// dialog keeps the old one.
					if (SetUserPass(user))
					{
						usersPassChanged++;
					}
				}
				else // The user doesn't exist in the list:
				{
					// Decrementing i_users cancels the increment below, so the next user, shifted
					// into this slot, is examined next.
					users.RemoveAt(i_users);
					i_users--;
					users_len--;
					usersRemoved++;
				}
				i_users++;
			}
			List<User> usersAdded_res = new List<User>();
			int ib = 0;
			int lastFound = -1;
			for (; ib < newUsersLen; ib++) // Add new users:
			{
				string newName = GetUserName(newUsers[ib]);
				// A name already in the list only moves the insertion point past that user.
				if (FindUser(newName, out string found, out int index))
				{
					lastFound = index;
				}
				else
				{
					User user = new User() { Name = newName };
					if (SetUserPass(user))
					{
						// A new user goes just after the last existing user met in the box order.
						// With 3 users and lastFound 2, 2 > 1 so it is appended; with lastFound -1
						// it is inserted at index 0.
						if (lastFound > users.Count - 2)
						{
							users.Add(user);
						}
						else
						{
							users.Insert(lastFound + 1, user);
						}
						lastFound++; // The next new user goes after this one, keeping the list order.
						usersAdded_res.Add(user);
						usersAdded++;
					}
				}
			}
			// Write runs only when something changed; when nothing changed or the write fails,
			// Users and the text files stay untouched.
			bool usersOk = UsersChanged() && Write(Admin, users);
			if (usersOk)
			{
				Users = users;
				// Delete/Rename unrelated text files in the users' folder:
				List<string> txtFiles = null;
				int txtLn = 0;
				if (Folders.GetFiles(Program.UsersPath, ".txt", out txtFiles, out txtLn, false))
				{
					for (i_users = 0; i_users < txtLn; i_users++)
					{
						string path = txtFiles[i_users];
						string nameF = Paths.GetNameWithoutExt(path);
						// A renamed user's file is looked up under its new name; a case-only
						// difference is fixed by renaming, and files of removed users are deleted.
						if (FindUser(renamedUsers.TryGetValue(nameF, out string renamedTo) ? renamedTo : nameF, out string nameMatch, out _))
						{
							if (nameF != nameMatch)
							{
								Files.Rename(path, nameMatch + ".txt");
							}
						}
						else
						{
							Files.Delete(path);
						}
					}
				}
				// Only newly added users get fresh disable-time files; existing accounts keep
				// theirs.
				WriteUsersDisableAt(usersAdded_res);
				// Reloading the box renumbers the IDs from 001 in the new list order.
				rtboxUsers.Text = GetUsersText();
			}

			/* Guests group ***********************************************************************/

			bool guestsUpdated = GuestsChanged() && WriteGuests(newGuests);
			if (guestsUpdated)
			{
				List<Guest> guestsWithDisableAt = new List<Guest>();
				for (int i = 0; i < newGuestsLen; i++)
				{
					// Compared against the old Guests before it is replaced, so only newly named
					// guests get disable-time files.
					if (!IsExistingGuest(newGuests[i].Name))
					{
						guestsWithDisableAt.Add(newGuests[i]);
					}
				}
				Guests = newGuests;

				// Delete/Rename unrelated text files in the guests folder:
				List<string> txtFiles = null;
				int txtLn = 0;
				if (Folders.GetFiles(Program.GuestsPath, ".txt", out txtFiles, out txtLn, false))
				{
					for (i_users = 0; i_users < txtLn; i_users++)
					{
						string path = txtFiles[i_users];
						string nameF = Paths.GetNameWithoutExt(path);
						// Guest files are kept for names in the new list, renamed for case-only
						// differences, and deleted otherwise.
						if (FindNewGuest(nameF, out string nameMatch))
						{
							if (nameF != nameMatch)
							{
								Files.Rename(path, nameMatch + ".txt");
							}
						}
						else
						{
							Files.Delete(path);
						}
					}
				}
				WriteGuestsDisableAt(guestsWithDisableAt);
				rtboxGuests.Text = GetGuestsText();
			}

			// Cleared before the summary, so disable-time checks resume even though no dialog is
			// open.
			Program.PassDialogsShowing = false;

			// Finished:

			if (usersAdded == 0 && usersPassChanged == 0 && (guestsUpdated || usersOk))
			{
				StringBuilder sb = new StringBuilder();
				if (usersOk)
				{
					if (usersRenamed > 0)
					{
						sb.Append(Trans.Get("Users renamed:"));
						sb.Append(Str.SP);
						sb.Append(usersRenamed.ToString());
					}
					if (usersRemoved > 0)
					{
						if (usersRenamed > 0)
						{
							sb.AppendLine();
						}
						sb.Append(Trans.Get("Users removed:"));
						sb.Append(Str.SP);
						sb.Append(usersRemoved.ToString());
					}
				}
				if (guestsUpdated)
				{
					if (usersOk)
					{
						sb.AppendLine();
					}
					sb.Append(Trans.Get("Guests updated."));
				}
				UI.Say(sb.ToString());
			}
			// Returns true once validation has passed, whether or not anything was written.
			return true;

			/* Local functions. Compare newUsers (new user names) and users (current user names) lists: */
			bool FindNewUserByID(int findID, out string name)
			{
				// Searches the parsed box lines for this ID and gives back the ID-stripped name;
				// when no line matches, name is reset to empty.
				for (int i = 0; i < newUsersLen; i++)
				{
					if (ParseUser(newUsers[i], out name, out int newID))
					{
						if (newID == findID)
						{
							return true;
						}
					}
				}
				name = Str.Empty;
				return false;
			}
			// Searches the working copy, so users inserted earlier in the add loop are found too;
			// index feeds lastFound.
			bool FindUser(string name, out string found, out int index)
			{
				for (int i = 0, n = users.Count; i < n; i++)
				{
					if (users[i].Name.Equal(name, true))
					{
						found = users[i].Name;
						index = i;
						return true;
					}
				}
				index = -1;
				found = Str.Empty;
				return false;
			}
			// True when any add, password change, rename or removal happened in this run.
			bool UsersChanged()
			{
				return usersAdded > 0 || usersPassChanged > 0 || usersRenamed > 0 || usersRemoved > 0;
			}

			/* Local functions. Compare newGuests (new guest names with passwords) and Guests (current guest names) lists: */
			bool GuestsChanged()
			{
				// Compares by position and case-sensitively, so reordering guests or changing a
				// name's case also counts as a change.
				if (Guests.Count != newGuestsLen)
				{
					return true;
				}
				for (int i = 0; i < newGuestsLen; i++)
				{
					var newGuest = newGuests[i];
					var guest = Guests[i];
					if (guest.Name != newGuest.Name || guest.Pass != newGuest.Pass)
					{
						return true;
					}
				}
				return false;
			}
			// Checks the guest list as it was before this update, ignoring case.
			bool IsExistingGuest(string name)
			{
				for (int i = 0, n = Guests.Count; i < n; i++)
				{
					if (Guests[i].Name.Equal(name, true))
					{
						return true;
					}
				}
				return false;
			}
			// Returns the new list's spelling, which is what the guest file is renamed to.
			bool FindNewGuest(string name, out string found)
			{
				for (int i = 0; i < newGuestsLen; i++)
				{
					if (newGuests[i].Name.Equal(name, true))
					{
						found = newGuests[i].Name;
						return true;
					}
				}
				found = Str.Empty;
				return false;
			}
		}

		/// <summary>
		/// Builds a disable time from "Key=value" lines, starting from the current time. A missing
		/// file gives DateTime.MaxValue, so the account never expires. An empty file or any
		/// unrecognised line gives the current time. When the file exists but cannot be read, the
		/// current year through minute are used.
		/// </summary>
		public DateTime ReadDisableAt(string textFilePath, string name = null)
		{
			DateTime dtnow = Time.Now;
			int year = dtnow.Year;
			int month = dtnow.Month;
			int day = dtnow.Day;
			int hour = dtnow.Hour;
			int min = dtnow.Minute;
			// Accepts Year 2001 to 9999, Month 1 to 12, Day 1 to 31, Hour 0 to 23 and Min 0 to 59;
			// any other key or value fails the whole file.
			bool Sp(string line) // Sp: Split and Parse and return true if good.
			{
				if (line.SplitTrim(out List<string> split, "=") && int.TryParse(split[1], out int value))
				{
					if (split[0].Equal("Year", true) && value > 2000 && value < 10000)
					{
						year = value;
						return true;
					}
					if (split[0].Equal("Month", true) && value > 0 && value < 13)
					{
						month = value;
						return true;
					}
					if (split[0].Equal("Day", true) && value > 0 && value < 32)
					{
						day = value;
						return true;
					}
					if (split[0].Equal("Hour", true) && value > -1 && value < 24)
					{
						hour = value;
						return true;
					}
					if (split[0].Equal("Min", true) && value > -1 && value < 60)
					{
						min = value;
						return true;
					}
				}
				return false;
			}
			if (Files.ReadLines(textFilePath, out bool exists, out string[] lines, out int ln))
			{
				if (ln == 0)
				{
					return dtnow;
				}
				for (int i = 0; i < ln; i++)
				{
					if (!Sp(lines[i]))
					{
						return dtnow;
					}
				}
			}
			else
			{
				if (!exists)
				{
					return DateTime.MaxValue;
				}
			}
			try
			{
				// Day 31 in a 30-day month passes Sp but makes the constructor throw, and the
				// catch then returns the current time.
				DateTime dt = new DateTime(year, month, day, hour, min, 0);
				// When the name is the last user who unlocked and the time has passed, the lock is
				// requested immediately.
				if (LastUserThatUnlocked.NonEmptyEqual(name, true) && dt < dtnow)
				{
					Program.Lock.ShowDelayed(LockReason.demand);
				}
				return dt;
			}
			catch
			{
				return dtnow;
			}
		}

		/// <summary>
		/// Rereads one user's file and passes the name so ReadDisableAt can lock the screen if that
		/// user just expired.
		/// </summary>
		public void ReadUserDisableAt(string name)
		{
			if (Program.PassDialogsShowing)
			{
				return; // This happens when automatically removing users.
			}
			try
			{
				for (int i = 0, ln = Users.Count; i < ln; i++)
				{
					User user = Users[i];
					if (user.Name.Equal(name, true))
					{
						user.DisableAt = ReadDisableAt(Program.UsersPath + user.Name + ".txt", user.Name);
						break;
					}
				}
			}
			catch (ArgumentOutOfRangeException) // Could easily happen in some way (concurrency or someone else).
			{
			}
		}

		/// <summary>
		/// Same as ReadUserDisableAt, but for guests and their folder.
		/// </summary>
		public void ReadGuestDisableAt(string name)
		{
			if (Program.PassDialogsShowing)
			{
				return; // This happens when automatically removing users.
			}
			try
			{
				for (int i = 0, ln = Guests.Count; i < ln; i++)
				{
					Guest guest = Guests[i];
					if (guest.Name.Equal(name, true))
					{
						guest.DisableAt = ReadDisableAt(Program.GuestsPath + guest.Name + ".txt", guest.Name);
						break;
					}
				}
			}
			catch (ArgumentOutOfRangeException) // Could easily happen in some way (concurrency or someone else).
			{
			}
		}

		/// <summary>
		/// Writes the keys that Sp parses, one per line; seconds are dropped.
		/// </summary>
		private string GetTimeStr(DateTime dt)
		{
			StringBuilder sb = new StringBuilder("Year=");
			sb.Append(dt.Year);
			sb.Append(Str.NL);
			sb.Append("Month=");
			sb.Append(dt.Month);
			sb.Append(Str.NL);
			sb.Append("Day=");
			sb.Append(dt.Day);
			sb.Append(Str.NL);
			sb.Append("Hour=");
			sb.Append(dt.Hour);
			sb.Append(Str.NL);
			sb.Append("Min=");
			sb.Append(dt.Minute);
			return sb.ToString();
		}

		/// <summary>
		/// With no list given, every user gets a file; Update passes only the newly added ones.
		/// </summary>
		public void WriteUsersDisableAt(List<User> users = null)
		{
			if (Program.Set.TemporaryPasswords)
			{
				if (users == null)
				{
					users = Users;
				}
				int ln = users.Count;
				if (ln > 0)
				{
					// The DisableNewUsersFile marker makes new accounts expire at once; without it
					// they never expire.
					DateTime dt = Files.Is(Program.DisableNewUsersFile) ? Time.Now : DateTime.MaxValue;
					bool ok = false;
					IPC.Pause();
					for (int i = 0; i < ln; i++)
					{
						Files.WriteText(Program.UsersPath + users[i].Name + ".txt", GetTimeStr(dt), out ok, true);
						// After a successful write the in-memory DisableAt is left as it was; only
						// a failed write copies dt into memory.
						if (!ok)
						{
							users[i].DisableAt = dt;
						}
					}
					IPC.Resume();
				}
			}
		}

		/// <summary>
		/// Guest counterpart of WriteUsersDisableAt, using DisableNewGuestsFile and GuestsPath.
		/// </summary>
		public void WriteGuestsDisableAt(List<Guest> guests = null)
		{
			if (Program.Set.TemporaryPasswords)
			{
				if (guests == null)
				{
					guests = Guests;
				}
				int ln = guests.Count;
				if (ln > 0)
				{
					DateTime dt = Files.Is(Program.DisableNewGuestsFile) ? Time.Now : DateTime.MaxValue;
					bool ok = false;
					IPC.Pause();
					for (int i = 0; i < ln; i++)
					{
						Files.WriteText(Program.GuestsPath + guests[i].Name + ".txt", GetTimeStr(dt), out ok, true);
						if (!ok)
						{
							guests[i].DisableAt = dt;
						}
					}
					IPC.Resume();
				}
			}
		}

		/// <summary>
		/// Requests the lock when the last user or guest who unlocked has passed their disable
		/// time; with no one unlocked yet it does nothing.
		/// </summary>
		public void CheckDisableAt()
		{
			if (Program.PassDialogsShowing || LastUserThatUnlocked.IsEmpty())
			{
				return;
			}
			try
			{
				for (int i = 0, ln = Users.Count; i < ln; i++)
				{
					User user = Users[i];
					if (LastUserThatUnlocked.Equal(user.Name, true) && user.DisableAt < Time.Now)
					{
						Program.Lock.ShowDelayed(LockReason.demand);
						break;
					}
				}
				// Checked again because the lock request above may have raised PassDialogsShowing.
				if (Program.PassDialogsShowing)
				{
					return;
				}
				for (int i = 0, ln = Guests.Count; i < ln; i++)
				{
					Guest guest = Guests[i];
					if (LastUserThatUnlocked.Equal(guest.Name, true) && guest.DisableAt < Time.Now)
					{
						Program.Lock.ShowDelayed(LockReason.demand);
						break;
					}
				}
			}
			catch (ArgumentOutOfRangeException) // Could easily happen in some way (concurrency or someone else).
			{
			}
		}

		public void Read()
		{
			// File layout: admin PassLen (Int16), FirstChar (string), hash (HashSize bytes), then
			// a one-byte user count and the same fields per user, each preceded by its name.
			using (BinaryReader br = Try.BR(Program.UsersFile, out int error))
			{
				if (error == 0)
				{
					Admin = new User() { PassLen = br.ReadInt16(), FirstChar = br.ReadString(), Hash = br.ReadBytes(HashSize) };
					// The admin record is always read; the user records only when licensed.
					if (Sett.Licensed)
					{
						Users.Clear();
						for (int i = 0, ln = br.ReadByte(); i < ln; i++)
						{
							User user = new User() { Name = br.ReadString(), PassLen = br.ReadInt16(), FirstChar = br.ReadString(), Hash = br.ReadBytes(HashSize) };
							if (Program.Set.TemporaryPasswords)
							{
								// No name is passed, so loading never triggers a lock.
								user.DisableAt = ReadDisableAt(Program.UsersPath + user.Name + ".txt");
							}
							Users.Add(user);
						}
					}
				}
			}
		}

		public void ReadGuests()
		{
			if (!Sett.Licensed)
			{
				return;
			}
			using (BinaryReader br = Try.BR(Program.GuestsFile, out int error, 0, Err.Dialog))
			{
				try
				{
					if (error == 0)
					{
						Guests.Clear();
						// The guest count is a UInt16, the same width WriteGuests uses.
						for (int i = 0, ln = br.ReadUInt16(); i < ln; i++)
						{
							Guest guest = new Guest() { Name = br.ReadString(), Pass = br.ReadString() };
							if (Program.Set.TemporaryPasswords)
							{
								guest.DisableAt = ReadDisableAt(Program.GuestsPath + guest.Name + ".txt");
							}
							Guests.Add(guest);
						}
					}
				}
				catch (Exception ex)
				{
					// When the binary guest file cannot be read, a plain "Guests.txt" in the
					// settings folder is imported instead, in the same line format as the guests
					// box.
					Guests.Clear();
					string path = Sett.File("Guests.txt", ResType.Global, false);
					if (Files.Is(path))
					{
						using (StreamReader sr = Try.StreamReader(path, out bool ok, Err.Dialog))
						{
							if (ok)
							{
								List<string> lines = new List<string>();
								string line;
								int len = 0;
								while (!sr.EndOfStream)
								{
									line = sr.ReadLine().Trim();
									if (line.Length > 0)
									{
										lines.Add(line);
										len++;
										// At most 2500 non-blank lines are imported.
										if (len == 2500)
										{
											break;
										}
									}
								}
								if (len > 0)
								{
									Guests.AddRange(GetGuests(lines.ToArray(), out int newGuestsLen));
									// The text file is deleted only after the binary file has been
									// written.
									if (WriteGuests(Guests))
									{
										Files.Delete(path);
									}
								}
							}
						}
					}
					else
					{
						// With no text file to fall back on, the read error is shown.
						UI.Say(ex, Err.Dialog);
					}
				}
			}
		}

		/// <summary>
		/// Text lines loaded in the RTBox.
		/// </summary>
		internal string GetUsersText()
		{
			// Produces "#ID-001 name" lines with 1-based positions, which ParseUser and Update's
			// ID loop depend on.
			StringBuilder sb = new StringBuilder();
			for (int i = 0, ln = Users.Count; i < ln; i++)
			{
				sb.Append("#ID-");
				sb.Append((i + 1).ToString("000"));
				sb.Append(" ");
				sb.Append(Users[i].Name);
				if (i < ln - 1)
				{
					sb.Append(Str.NL);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Text lines loaded in the RTBox.
		/// </summary>
		internal string GetGuestsText()
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0, ln = Guests.Count; i < ln; i++)
			{
				Guest guest = Guests[i];
				sb.Append(guest.Name);
				// The password is left out when empty or equal to the name; IsUserPass and Unlock
				// treat both cases as "the name is the password", so a round trip keeps behaviour.
				if (guest.Pass.NotEmpty() && guest.Pass != guest.Name)
				{
					sb.Append(Str.SP);
					sb.Append(guest.Pass);
				}
				if (i < ln - 1)
				{
					sb.Append(Str.NL);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Show password dialog to set a password for the Administrator. Return true if dialog is ok (regardless whether the user wanted to save the pass).
		/// </summary>
		public bool SetAdminPass()
		{
			// Opens the dialog only when no FormPass is already active. The new admin record is
			// written together with the current Users, and Admin is replaced only after that write
			// succeeds.
			if (!Forms.Activate(typeof(FormPass), out Form activeForm, FormActivationType.Hybrid) && activeForm == null)
			{
				Program.PassDialogsShowing = true;
				using (FormPass form = new FormPass(Trans.Get("Set password for: App administrator")))
				{
					if (form.ShowDialog() == DialogResult.OK)
					{
						string pass = form.tboxPass.Text;
						if (Validate(ref pass, AdminName, form.tboxPass.PasswordChar == Ch.SP, form.Location))
						{
							User admin = new User() { Hash = PassHasher.GetHash(pass, AdminSpinsMultiplier), PassLen = pass.Length, FirstChar = pass[0].ToString() };
							if (Write(admin, Users))
							{
								Admin = admin;
								UI.Say(Trans.Get("The password is set"));
								Program.PassDialogsShowing = false;
								return true;
							}
						}
						else
						{
							UI.Say(Trans.Get("The password wasn't set"));
						}
					}
				}
				Program.PassDialogsShowing = false;
			}
			return false;
		}

		/// <summary>
		/// Updates the given user's hash, length and first character in place; returns false when
		/// the dialog or its confirmation is cancelled.
		/// </summary>
		private bool SetUserPass(User u)
		{
			using (FormPass form = new FormPass(Trans.Get("Set password for user:") + " " + u.Name))
			{
				if (form.ShowDialog() == DialogResult.OK)
				{
					string pass = form.tboxPass.Text;
					if (Validate(ref pass, u.Name, form.tboxPass.PasswordChar == Ch.SP, form.Location))
					{
						u.Hash = PassHasher.GetHash(pass, UserSpinsMultiplier);
						u.PassLen = pass.Length;
						u.FirstChar = pass[0].ToString();
						UI.Say(Trans.Get("Password is set for user:") + " " + u.Name);
						return true;
					}
					else
					{
						UI.Say(Trans.Get("Password wasn't set for user:") + " " + u.Name);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Repeats the confirmation dialog at the first dialog's location until it matches or is
		/// cancelled. A mismatch makes the confirmation text the new candidate: "abc" then "abd"
		/// sets pass to "abd", and the next entry must be "abd".
		/// </summary>
		private bool Validate(ref string pass, string userName, bool hideText, Point location)
		{
			do
			{
				using (FormPass form = new FormPass(Trans.Get("Enter password again for user:") + " " + userName))
				{
					if (hideText)
					{
						form.btnHide.PerformClick();
					}
					form.StartPosition = FormStartPosition.Manual;
					form.Location = location;
					form.MinimizeBox = form.ShowInTaskbar = false;
					if (form.ShowDialog() == DialogResult.OK)
					{
						if (pass == form.tboxPass.Text)
						{
							return true;
						}
						else
						{
							pass = form.tboxPass.Text;
						}
					}
					else break;
				}
			}
			while (true);
			return false;
		}

		private bool Write(User admin, List<User> users)
		{
			// Writes the same layout that Read expects.
			using (BinaryWriter bw = Data.BW())
			{
				return Try.Write(bw, () =>
				{
					bw.Write(Convert.ToInt16(admin.PassLen));
					bw.Write(admin.FirstChar);
					bw.Write(admin.Hash);

					int ln = users.Count;
					// Convert.ToByte throws above 255, which Update's user-count check keeps from
					// happening.
					bw.Write(Convert.ToByte(ln));
					for (int i = 0; i < ln; i++)
					{
						User user = users[i];
						bw.Write(user.Name);
						bw.Write(Convert.ToInt16(user.PassLen));
						bw.Write(user.FirstChar);
						bw.Write(user.Hash);
					}
				},
				Program.UsersFile, true, 0);
			}
		}

		private bool WriteGuests(List<Guest> guests)
		{
			using (BinaryWriter bw = Data.BW())
			{
				// Count as UInt16, then name and password per guest, matching ReadGuests.
				return Try.Write(bw, () =>
				{
					int ln = guests.Count;
					bw.Write(Convert.ToUInt16(ln));
					for (int i = 0; i < ln; i++)
					{
						Guest guest = guests[i];
						bw.Write(guest.Name);
						bw.Write(guest.Pass);
					}
				},
				Program.GuestsFile, true, 0, default, 8, null, EncryptionType.Local);
			}
		}

		/// <summary>
		/// Returns true to run an app.
		/// </summary>
		public bool AskAdminPass(string reason)
		{
			// Without an admin password everything is allowed. Otherwise it prompts until the
			// right password is given, returning false on cancel, while locked, or when a password
			// form is already active.
			if (!GotAdminPass)
			{
				return true;
			}
			while (!(Program.Lock.Locked || Forms.Activate(typeof(FormPass), out Form activeForm, FormActivationType.Hybrid) || activeForm != null))
			{
				using (FormPass form = new FormPass(reason))
				{
					if (form.ShowDialog() == DialogResult.OK)
					{
						if (IsAdminPass(form.tboxPass.Text))
						{
							return true;
						}
						reason = Trans.Get("Wrong password. Try again");
						continue;
					}
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Returns true if the password was entered correctly, or if no password is needed.
		/// </summary>
		public bool AskUserPass(string reason, Action<string> func)
		{
			// Passes when no admin password is set or there are no users or guests. Otherwise it
			// prompts like AskAdminPass and hands the matched names to func.
			if (!GotAdminPass || !GotUsersOrGuests) // Because guests.
			{
				return true; // Admin can run apps.
			}
			while (!(Program.Lock.Locked || Forms.Activate(typeof(FormPass), out Form activeForm, FormActivationType.Hybrid) || activeForm != null))
			{
				using (FormPass form = new FormPass(reason))
				{
					if (form.ShowDialog() == DialogResult.OK)
					{
						if (IsUserPass(form.tboxPass.Text, out string user))
						{
							// user holds the matched names joined by '/', or is empty when only
							// the admin password matched.
							func?.Invoke(user);
							return true;
						}
						reason = Trans.Get("Wrong password. Try again");
						continue;
					}
				}
				break;
			}
			return false;
		}

		/// <summary>
		/// Set by Unlock to the first matched name; an empty value makes CheckDisableAt do nothing.
		/// </summary>
		public string LastUserThatUnlocked = Str.Empty;

		public bool GotAdminPass
		{
			get
			{
				// True once an admin record with a non-zero password length has been loaded or
				// set.
				return Admin.PassLen > 0;
			}
		}

		public bool GotUsersOrGuests
		{
			get
			{
				return Users.Count + Guests.Count > 0;
			}
		}

		private bool IsAdminPass(string text)
		{
			// Length and first character are compared before the slower hash check.
			return text.Length == Admin.PassLen && text[0] == Admin.FirstChar[0] && PassHasher.IsPass(text, Admin.Hash, AdminSpinsMultiplier);
		}

		/// <summary>
		/// Joins names with '/': ["Administrator", "bob"] builds "/Administrator/bob", and removing
		/// the first character gives "Administrator/bob".
		/// </summary>
		private string GetMatchedUser(List<string> matches)
		{
			int ln = matches.Count;
			if (ln > 0)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < ln; i++)
				{
					sb.Append('/');
					sb.Append(matches[i]);
				}
				sb.Remove(0, 1);
				return sb.ToString();
			}
			return Str.Empty;
		}

		/// <summary>
		/// Returns true if the password is correct (or admin).
		/// </summary>
		public bool IsUserPass(string text, out string user)
		{
			// Collects every account the text matches, since guests and users may share a
			// password.
			List<string> matches = new List<string>();
			for (int i = 0, ln = Guests.Count; i < ln; i++)
			{
				Guest guest = Guests[i];
				// A guest with an empty password uses its name as the password.
				if (text == (guest.Pass.IsEmpty() ? guest.Name : guest.Pass))
				{
					matches.Add(guest.Name);
				}
			}
			for (int i = 0, ln = Users.Count; i < ln; i++)
			{
				User f = Users[i];
				if (text.Length == f.PassLen && text[0] == f.FirstChar[0] && PassHasher.IsPass(text, f.Hash, UserSpinsMultiplier))
				{
					matches.Add(f.Name);
				}
			}
			// The admin alone returns true with an empty user; the admin plus others puts the
			// admin name first.
			if (IsAdminPass(text))
			{
				if (matches.Count > 0)
				{
					matches.Insert(0, AdminName);
				}
				else
				{
					user = Str.Empty;
					return true;
				}
			}
			user = GetMatchedUser(matches);
			return matches.Count > 0;
		}

		/// <summary>
		/// Checks the end of the typed text against each enabled account, so earlier stray
		/// keystrokes are ignored. Only accounts whose DisableAt is still in the future can unlock.
		/// Preview unlocks are not logged.
		/// </summary>
		public bool Unlock(string text, int textLen, LockReason reason)
		{
			List<string> matches = new List<string>();
			for (int i = 0, ln = Guests.Count; i < ln; i++)
			{
				Guest guest = Guests[i];
				if (guest.DisableAt > Time.Now && text.EndsWith(guest.Pass.IsEmpty() ? guest.Name : guest.Pass))
				{
					matches.Add(guest.Name);
				}
			}
			for (int i = 0, ln = Users.Count; i < ln; i++)
			{
				User user = Users[i];
				if (user.DisableAt > Time.Now)
				{
					// With 10 typed characters and a 4-character password, start is 6, and
					// characters 6 to 9 are tested.
					int start = textLen - user.PassLen;
					if (textLen >= user.PassLen && text[start] == user.FirstChar[0] && PassHasher.IsPass(text.Substring(start), user.Hash, UserSpinsMultiplier))
					{
						matches.Add(user.Name);
					}
				}
			}
			int st = textLen - Admin.PassLen;
			if (textLen >= Admin.PassLen && text[st] == Admin.FirstChar[0] && PassHasher.IsPass(text.Substring(st), Admin.Hash, AdminSpinsMultiplier))
			{
				if (matches.Count > 0)
				{
					matches.Insert(0, AdminName);
				}
				else
				{
					// An admin-only unlock logs no name and leaves LastUserThatUnlocked unchanged.
					if (reason != LockReason.preview)
					{
						Program.Log.ScreenUnlocked(null);
					}
					return true;
				}
			}
			if (matches.Count > 0)
			{
				// When the admin also matched, the admin name is inserted first and becomes the
				// last user who unlocked.
				LastUserThatUnlocked = matches[0];
				if (reason != LockReason.preview)
				{
					Program.Log.ScreenUnlocked(GetMatchedUser(matches));
				}
				return true;
			}
			return false;
		}

		public List<Guest> Guests = new List<Guest>();
		public List<User> Users = new List<User>();
		private User Admin = new User();
		public string AdminName = Trans.Get("Administrator");
		/// <summary>
		/// The same multiplier is passed when hashing and when checking each kind of password;
		/// admin and user hashes use different values.
		/// </summary>
		private readonly int AdminSpinsMultiplier = 3276;
		private readonly int UserSpinsMultiplier = 255;
	}
}
