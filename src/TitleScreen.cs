/*
 * Runs one frame of the title screen. On first entry it resets the stage and the hero's stats and
 * places the hero from stage 0's row in startPos: the first value is the heading and the other
 * three are the position. A fresh push of Z moves on to the name screen. The title image is drawn
 * centred in the viewport.
 */
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.Direct3D;

namespace Main
{
	public partial class Cyber
	{
		//タイトル画面======================================================
		private void TitleScreen()
		{
			//変数初期化
			if(IsScreenChanged())
			{
				// A new game: stage 0, a fresh hero standing at stage 0's entry pose.
				stage=0;
				hero.level=0;
				hero.experience=0;
				hero.ring=0;
				hero.strength=10;
				hero.guard=1.0f;
				heroCHA.maxEnergy=heroCHA.energy=100;
				heroCHA.rotate.X=0;
				heroCHA.rotate.Y=startPos[0,0];
				heroCHA.transform=Matrix.Translation(startPos[0,1],startPos[0,2],startPos[0,3]);
			}
			input.GetInputState(Key.Z,ref keyZ);
			if(keyZ==KEY_PUSH) ChangeScreen(NAME_SCREEN);
			//描画
			cyber3D.BeginScene();
			sprite.Begin(SpriteFlags.None);
				sprite.Draw2D(titleTEX,new Point(0,0),0,new Point((cyber3D.device.Viewport.Width-498)/2,(cyber3D.device.Viewport.Height-49)/2),Color.White);
			sprite.End();
			cyber3D.EndScene();
		}
	}
}
