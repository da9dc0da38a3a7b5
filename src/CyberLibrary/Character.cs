using System.Collections.Generic;
using System.IO;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace CyberLibrary
{
	public class Character
	{
		public int     energy,maxEnergy,type;
		public float   distance;           //主人公に気付く距離
		public float   frame;              //アニメーションのフレーム(1/60秒)
		public Vector3 move,rotate;
		public Matrix  transform=Matrix.Identity;
		private Model[] parts=new Model[0];
		private float start,end,speed;
		private bool  loop;
		// A .c3d file names the character's mesh files in its folder, one a line.
		public void LoadC3DFile(Device device,string folder,string file)
		{
			string line;
			List<Model> list=new List<Model>();
			using(StreamReader reader=new StreamReader(folder+file))
				while((line=reader.ReadLine())!=null)
					if(line.Trim()!="") { Model part=new Model(); part.LoadMesh(device,folder,line.Trim()); list.Add(part); }
			parts=list.ToArray();
		}
		public void SetAnimation(int start,int end,float speed,bool loop)
		{
			this.start=start; this.end=end; this.speed=speed; this.loop=loop;
			frame=start;
		}
		// Moves the animation on, from end back to start when looping, else holding at end, and draws the parts.
		public void Draw(Device device,float frameTime)
		{
			frame+=speed*60.0f*frameTime;
			if(frame>end) frame=loop?start:end;
			foreach(Model part in parts) { part.transform=transform; part.Draw(device); }
		}
		// A copy shares the other's parts.
		public void Copy(Character other)
		{
			parts=other.parts;
			type=other.type;
		}
		public Vector3 GetPos() { return new Vector3(transform.M41,transform.M42,transform.M43); }
		public void Dispose()
		{
			foreach(Model part in parts) part.Dispose();
		}
	}
}
