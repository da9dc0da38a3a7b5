// Stand-in for Managed DirectX's math (Microsoft.DirectX): only what the game calls, computed for real, row vectors and
// left-handed as in Direct3D.
using System;

namespace Microsoft.DirectX
{
	public struct Vector3
	{
		public float X,Y,Z;
		public Vector3(float x,float y,float z) { X=x; Y=y; Z=z; }
		public static Vector3 Subtract(Vector3 left,Vector3 right) { return new Vector3(left.X-right.X,left.Y-right.Y,left.Z-right.Z); }
		public static Vector3 Cross(Vector3 a,Vector3 b) { return new Vector3(a.Y*b.Z-a.Z*b.Y,a.Z*b.X-a.X*b.Z,a.X*b.Y-a.Y*b.X); }
		public static float Dot(Vector3 a,Vector3 b) { return a.X*b.X+a.Y*b.Y+a.Z*b.Z; }
		public static Vector3 Normalize(Vector3 v)
		{
			float l=(float)Math.Sqrt(Dot(v,v));
			return new Vector3(v.X/l,v.Y/l,v.Z/l);
		}
	}
	public struct Matrix
	{
		public float M11,M12,M13,M14,M21,M22,M23,M24,M31,M32,M33,M34,M41,M42,M43,M44;
		public static Matrix Identity { get { Matrix m=new Matrix(); m.M11=m.M22=m.M33=m.M44=1; return m; } }
		public static Matrix operator*(Matrix a,Matrix b)
		{
			float[] x=a.ToArray(),y=b.ToArray(),r=new float[16];
			for(int i=0;i<4;i++)
				for(int j=0;j<4;j++)
					for(int k=0;k<4;k++) r[i*4+j]+=x[i*4+k]*y[k*4+j];
			return FromArray(r);
		}
		public static Matrix RotationX(float angle)
		{
			Matrix m=Identity;
			m.M22=m.M33=(float)Math.Cos(angle);
			m.M23=(float)Math.Sin(angle); m.M32=-m.M23;
			return m;
		}
		public static Matrix RotationY(float angle)
		{
			Matrix m=Identity;
			m.M11=m.M33=(float)Math.Cos(angle);
			m.M31=(float)Math.Sin(angle); m.M13=-m.M31;
			return m;
		}
		public static Matrix Translation(float x,float y,float z)
		{
			Matrix m=Identity;
			m.M41=x; m.M42=y; m.M43=z;
			return m;
		}
		public static Matrix Translation(Vector3 v) { return Translation(v.X,v.Y,v.Z); }
		public void Translate(float x,float y,float z) { this=Translation(x,y,z); }
		public static Matrix LookAtLH(Vector3 eye,Vector3 at,Vector3 up)
		{
			Vector3 z=Vector3.Normalize(Vector3.Subtract(at,eye));
			Vector3 x=Vector3.Normalize(Vector3.Cross(up,z));
			Vector3 y=Vector3.Cross(z,x);
			return FromArray(new float[]{x.X,y.X,z.X,0, x.Y,y.Y,z.Y,0, x.Z,y.Z,z.Z,0,
				-Vector3.Dot(x,eye),-Vector3.Dot(y,eye),-Vector3.Dot(z,eye),1});
		}
		public static Matrix PerspectiveFovLH(float fieldOfViewY,float aspectRatio,float znearPlane,float zfarPlane)
		{
			float h=1/(float)Math.Tan(fieldOfViewY/2),q=zfarPlane/(zfarPlane-znearPlane);
			return FromArray(new float[]{h/aspectRatio,0,0,0, 0,h,0,0, 0,0,q,1, 0,0,-q*znearPlane,0});
		}
		private float[] ToArray() { return new float[]{M11,M12,M13,M14,M21,M22,M23,M24,M31,M32,M33,M34,M41,M42,M43,M44}; }
		private static Matrix FromArray(float[] a)
		{
			Matrix m;
			m.M11=a[0];  m.M12=a[1];  m.M13=a[2];  m.M14=a[3];
			m.M21=a[4];  m.M22=a[5];  m.M23=a[6];  m.M24=a[7];
			m.M31=a[8];  m.M32=a[9];  m.M33=a[10]; m.M34=a[11];
			m.M41=a[12]; m.M42=a[13]; m.M43=a[14]; m.M44=a[15];
			return m;
		}
	}
}
