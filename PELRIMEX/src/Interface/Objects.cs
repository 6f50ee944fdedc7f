/*
 * Subclasses a control's native window so that every message it receives is copied into WM and
 * handed to a callback before default processing, and a callback that sets WM.Handled keeps the
 * message from the control. For key messages the key and its modifiers are also written into
 * WM.KeysInput. The handle is attached when available and reattached after the control recreates
 * it. Also includes a key-combination record and a tree hit-test at the cursor.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;

namespace PELRIMEX.Interface {
	public class KeysData {
		public Keys Key;
		public bool Ctrl, Shift, Alt;

		public KeysData() { }

		public KeysData(Keys key, bool ctrl = false, bool shift = false, bool alt = false) {
			Key = key;
			Ctrl = ctrl;
			Shift = shift;
			Alt = alt;
		}

		/// <summary>
		/// All four fields must match; a null argument throws.
		/// </summary>
		public bool Equals(KeysData d) {
			return Key == d.Key && Ctrl == d.Ctrl && Shift == d.Shift && Alt == d.Alt;
		}
	}

	public class InputFilter : NativeWindow, IDisposable {
		private readonly Control TargetControl;
		private bool IsAssigned;

		private readonly MethodInvoker OnInputMessage;

		public InputFilter(Control c, MethodInvoker onInputMessage) {
			this.TargetControl = c;
			this.OnInputMessage = onInputMessage;

			// Covers a control whose handle already exists; the HandleCreated subscription covers
			// later creation or recreation.
			this.Assign();

			TargetControl.HandleCreated += Target_HandleCreated;
			TargetControl.HandleDestroyed += Target_HandleDestroyed;
		}

		// ASIGNAR UN HANDLE PARA MANEJAR EL EVENTO
		private void Assign() {
			// A failed AssignHandle leaves IsAssigned false, so the next HandleCreated retries.
			if (!IsAssigned && TargetControl.IsHandleCreated) {
				try {
					this.AssignHandle(TargetControl.Handle);
					IsAssigned = true;
				} catch { }
			}
		}

		// ASIGNAR EL HANDLE UNA VEZ CREADO EL CONTROL(OBJETO)
		private void Target_HandleCreated(Object sender, EventArgs e) {
			Assign();
		}

		// LIBERAR EL HANDLE UNA VEZ DESTRUIDO EL CONTROL(OBJETO)
		private void Target_HandleDestroyed(Object sender, EventArgs e) {
			if (IsAssigned) {
				this.ReleaseHandle();
				IsAssigned = false;
			}
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref Message m) {
			WM.InputMessage = m;
			WM.Input = m.Msg;

			if (WM.IsKeysInput) {
				Keys mod = Control.ModifierKeys;
				WM.KeysInput.Shift = (mod & Keys.Shift) == Keys.Shift;
				WM.KeysInput.Ctrl = (mod & Keys.Control) == Keys.Control;
				// Bit 29 of lParam is the Win32 context code, set when Alt is held.
				WM.KeysInput.Alt = (m.LParam.ToInt64() & 0x20000000) != 0;
				WM.KeysInput.Key = (Keys) m.WParam.ToInt64();
			}

			OnInputMessage?.Invoke();

			if (WM.Handled) {
				// Reset so Handled applies to this one message only.
				WM.Handled = false;
				m.Result = IntPtr.Zero;
				return;
			}

			base.WndProc(ref m);
		}

		public void Dispose() {
			TargetControl.HandleCreated -= new EventHandler(Target_HandleCreated);
			TargetControl.HandleDestroyed -= new EventHandler(Target_HandleDestroyed);
			if (IsAssigned) {
				this.ReleaseHandle();
			}
		}
	}

	public static class Trees {
		public static Point HitTest(TreeView tree, out TreeViewHitTestInfo hitTest) {
			// Cursor.Position is in screen coordinates, so it is converted to the tree's client
			// area.
			Point pos = tree.PointToClient(Cursor.Position);
			hitTest = tree.HitTest(pos.X, pos.Y);
			return pos;
		}
	}
}
