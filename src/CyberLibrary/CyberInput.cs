using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;

namespace CyberLibrary
{
	public class CyberInput
	{
		private Device keyboard;
		public CyberInput(Form form)
		{
			keyboard=new Device(SystemGuid.Keyboard);
			keyboard.SetCooperativeLevel(form,CooperativeLevelFlags.NonExclusive|CooperativeLevelFlags.Background);
			keyboard.Acquire();
		}
		// From the key's state now and the state it had: 1 pressed since the last call, 3 still held, 2 let go since
		// the last call, 0 up.
		public void GetInputState(Key key,ref int state)
		{
			bool wasDown=(state==1||state==3);
			if(keyboard.GetCurrentKeyboardState()[key]) state=wasDown?3:1;
			else                                        state=wasDown?2:0;
		}
	}
}
