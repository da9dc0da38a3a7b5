/*
 * Call Timer once a frame. frameTime gets the seconds since the last call. Once a full second of
 * ticks has passed, fps takes the number of frames counted.
 */
using System.Diagnostics;

namespace CyberLibrary
{
	public class CyberTimer
	{
		public float frameTime=0;//前のフレームからの秒数
		public int   fps=0;      //前の一秒間のフレーム数
		private Stopwatch watch=Stopwatch.StartNew();
		private long last=0,second=0;
		private int  frames=0;
		//フレームごとに呼ぶ================================================
		public void Timer()
		{
			long now=watch.ElapsedTicks;
			frameTime=(float)(now-last)/Stopwatch.Frequency;
			last=now;
			frames++;
			if(now-second>=Stopwatch.Frequency) { fps=frames; frames=0; second=now; }
		}
	}
}
