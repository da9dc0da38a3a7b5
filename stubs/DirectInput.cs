// Stand-in for Managed DirectX's DirectInput: a keyboard whose state follows the key events of the form it is tied to.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
	public enum Key { UpArrow=(int)Keys.Up, DownArrow=(int)Keys.Down, LeftArrow=(int)Keys.Left, RightArrow=(int)Keys.Right, Z=(int)Keys.Z, X=(int)Keys.X, C=(int)Keys.C }
	[Flags] public enum CooperativeLevelFlags { NonExclusive=2, Background=8 }
	public static class SystemGuid
	{
		public static readonly Guid Keyboard=new Guid("6f1d2b61-d5a0-11cf-bfc7-444553540000");
	}
	public class KeyboardState
	{
		private HashSet<Keys> down;
		internal KeyboardState(HashSet<Keys> down) { this.down=new HashSet<Keys>(down); }
		public bool this[Key key] { get { return down.Contains((Keys)key); } }
	}
	public class Device
	{
		private HashSet<Keys> down=new HashSet<Keys>();
		public Device(Guid deviceGuid) {}
		public void SetCooperativeLevel(Control control,CooperativeLevelFlags flags)
		{
			// Key state comes only from the control's key events, so unlike DirectInput with
			// Background, nothing is seen while the control lacks focus.
			control.KeyDown+=delegate(object sender,KeyEventArgs e) { down.Add(e.KeyCode); };
			control.KeyUp+=delegate(object sender,KeyEventArgs e) { down.Remove(e.KeyCode); };
		}
		public void Acquire() {}
		public KeyboardState GetCurrentKeyboardState() { return new KeyboardState(down); }
	}
}
