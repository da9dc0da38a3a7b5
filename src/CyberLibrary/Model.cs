/*
 * Holds one mesh loaded from a file plus its world transform. Draw sets that transform as the
 * device's world matrix and draws subset 0, and it does nothing when no mesh is loaded.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace CyberLibrary
{
	public class Model
	{
		public Mesh   mesh=null;
		public Matrix transform=Matrix.Identity;
		public void LoadMesh(Device device,string folder,string file)
		{
			mesh=Mesh.FromFile(folder+file,MeshFlags.Managed,device);
		}
		public Vector3 GetPos() { return new Vector3(transform.M41,transform.M42,transform.M43); }
		public void Draw(Device device)
		{
			if(mesh==null) return;
			device.Transform.World=transform;
			mesh.DrawSubset(0);
		}
		// Leaves the model empty, ready to load again.
		public void Dispose()
		{
			if(mesh!=null) mesh.Dispose();
			mesh=null;
		}
	}
}
