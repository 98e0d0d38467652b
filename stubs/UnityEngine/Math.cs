// Stand-in for the Unity engine (UnityEngine.dll): vectors, rotations, colours, bounds and Mathf, with the
// engine's conventions (left-handed, Euler angles applied z, then x, then y).
using System;

namespace UnityEngine
{ public struct Vector2 { public float x,y; public Vector2(float x, float y) { this.x=x; this.y=y; } }
  public struct Vector3
  { public float x,y,z; public Vector3(float x, float y, float z) { this.x=x; this.y=y; this.z=z; }
    public static Vector3 zero => default; public static Vector3 one => new(1,1,1);
    /// <summary>
    /// Any index other than 0 or 1 reads or writes z here, whereas Unity's Vector3 indexer throws
    /// for indices outside 0 to 2.
    /// </summary>
    public float this[int i] { get => i==0?x:i==1?y:z; set { if (i==0) x=value; else if (i==1) y=value; else z=value; } }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x+b.x,a.y+b.y,a.z+b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x-b.x,a.y-b.y,a.z-b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x*d,a.y*d,a.z*d);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x*b.x,a.y*b.y,a.z*b.z);
  }
  public struct Quaternion
  { public float x,y,z,w; public Quaternion(float x, float y, float z, float w) { this.x=x; this.y=y; this.z=z; this.w=w; }
    public static Quaternion identity => new(0,0,0,1);
    static Quaternion Axis(int axis, float degrees) { float h=degrees*Mathf.PI/360, s=(float)Math.Sin(h); return new(axis==0?s:0,axis==1?s:0,axis==2?s:0,(float)Math.Cos(h)); }
    public static Quaternion Euler(float x, float y, float z) => Axis(1,y)*Axis(0,x)*Axis(2,z);
    public static Quaternion Inverse(Quaternion q) => new(-q.x,-q.y,-q.z,q.w);
    public static Quaternion operator *(Quaternion a, Quaternion b) =>
      new(a.w*b.x+a.x*b.w+a.y*b.z-a.z*b.y, a.w*b.y+a.y*b.w+a.z*b.x-a.x*b.z, a.w*b.z+a.z*b.w+a.x*b.y-a.y*b.x, a.w*b.w-a.x*b.x-a.y*b.y-a.z*b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v) { var r=q*new Quaternion(v.x,v.y,v.z,0)*Inverse(q); return new(r.x,r.y,r.z); }
  }
  public struct Color
  { public float r,g,b,a; public Color(float r, float g, float b, float a=1) { this.r=r; this.g=g; this.b=b; this.a=a; }
    public static Color clear => default;
  }
  /// <summary>
  /// The arguments are discarded, unlike Unity's Rect, which stores them.
  /// </summary>
  public struct Rect { public Rect(float x, float y, float width, float height) { } }
  public struct Bounds
  { public Vector3 center, size; public Bounds(Vector3 center, Vector3 size) { this.center=center; this.size=size; }
    public Vector3 min => center-size*.5f; public Vector3 max => center+size*.5f;
    public void Encapsulate(Vector3 point)
    { var lo=min; var hi=max; for (int i=0;i<3;i++) { lo[i]=Math.Min(lo[i],point[i]); hi[i]=Math.Max(hi[i],point[i]); } center=(lo+hi)*.5f; size=hi-lo; }
  }
  public static class Mathf
  { public const float PI=(float)Math.PI;
    public static float Sin(float f) => (float)Math.Sin(f); public static float Cos(float f) => (float)Math.Cos(f);
    public static float Sqrt(float f) => (float)Math.Sqrt(f); public static float Abs(float f) => Math.Abs(f);
    /// <summary>
    /// Gradient noise: each lattice corner gets a hashed unit gradient, blended with the quintic fade. Its range of
    /// about ±.71 is mapped onto 0..1.
    /// </summary>
    public static float PerlinNoise(float x, float y)
    { int x0=(int)Math.Floor(x), y0=(int)Math.Floor(y); float fx=x-x0, fy=y-y0;
      float Fade(float t) => t*t*t*(t*(t*6-15)+10); float Lerp(float a, float b, float t) => a+(b-a)*t;
      float Dot(int i, int j)
      { uint h=unchecked((uint)((x0+i)*73856093^(y0+j)*19349663)); h=unchecked((h^h>>13)*0x5bd1e995); double a=(h>>8)*(2*Math.PI/16777216);
        return (float)(Math.Cos(a)*(fx-i)+Math.Sin(a)*(fy-j)); }
      float n=Lerp(Lerp(Dot(0,0),Dot(1,0),Fade(fx)),Lerp(Dot(0,1),Dot(1,1),Fade(fx)),Fade(fy));
      // The result is clamped to 0..1, while Unity's noise may fall slightly outside that range.
      return Math.Max(0,Math.Min(1,.5f+n*.7071f));
    }
  }
}
