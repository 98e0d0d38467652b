// Stand-in for the Unity engine (UnityEngine.dll): meshes and their GPU buffers. A mesh keeps its vertex layout
// and submeshes; once made unreadable, its data is had only through the buffers that the layout describes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{ public enum MeshTopology { Triangles }
  public sealed class Mesh : Object
  { Vector3[] v=new Vector3[0]; Vector2[] uvs=new Vector2[0]; List<int[]> subs=new(){new int[0]}; VertexAttributeDescriptor[] layout;
    public IndexFormat indexFormat; public bool isReadable { get; private set; }=true; public int vertexCount => v.Length;
    T[] Read<T>(T[] data) => isReadable ? (T[])data.Clone() : new T[0];
    public Vector3[] vertices { get => Read(v); set => v=(Vector3[])value.Clone(); }
    public Vector2[] uv { get => Read(uvs); set => uvs=(Vector2[])value.Clone(); }
    public int[] triangles { set { subMeshCount=1; SetTriangles(value,0); } }
    public int subMeshCount { get => subs.Count; set { while (subs.Count<value) subs.Add(new int[0]); subs.RemoveRange(value,subs.Count-value); } }
    public int[] GetTriangles(int submesh) => Read(subs[submesh]);
    public void SetTriangles(IEnumerable<int> triangles, int submesh) => subs[submesh]=triangles.ToArray();
    public void RecalculateBounds() { } public void RecalculateNormals() { } public void RecalculateTangents() { }
    public void UploadMeshData(bool markNoLongerReadable) { if (markNoLongerReadable) isReadable=false; }
    /// <summary>
    /// Lays the same vertices out anew: formats, dimensions and streams as given.
    /// </summary>
    public void SetVertexBufferParams(int vertexCount, params VertexAttributeDescriptor[] attributes) => layout=attributes;
    /// <summary>
    /// By default positions are Float32 x3, then UV0 Float32 x2 when set, both in stream 0.
    /// </summary>
    public VertexAttributeDescriptor[] GetVertexAttributes() => layout ?? new[]{new VertexAttributeDescriptor(VertexAttribute.Position),new(VertexAttribute.TexCoord0,dimension:2)}.Take(uvs.Length>0?2:1).ToArray();
    VertexAttributeDescriptor Find(VertexAttribute a) => GetVertexAttributes().First(d=>d.attribute==a);
    public bool HasVertexAttribute(VertexAttribute a) => GetVertexAttributes().Any(d=>d.attribute==a);
    public int GetVertexAttributeStream(VertexAttribute a) => Find(a).stream;
    public int GetVertexAttributeDimension(VertexAttribute a) => Find(a).dimension;
    public VertexAttributeFormat GetVertexAttributeFormat(VertexAttribute a) => Find(a).format;
    static int Size(VertexAttributeDescriptor d) => d.dimension*(d.format==VertexAttributeFormat.Float16?2:4);
    /// <summary>
    /// Attributes of one stream are packed in layout order, so an offset is the size of those before it.
    /// </summary>
    public int GetVertexAttributeOffset(VertexAttribute a) { int s=Find(a).stream; return GetVertexAttributes().TakeWhile(d=>d.attribute!=a).Where(d=>d.stream==s).Sum(Size); }
    public int GetVertexBufferStride(int stream) => GetVertexAttributes().Where(d=>d.stream==stream).Sum(Size);
    public GraphicsBuffer GetVertexBuffer(int stream)
    { int stride=GetVertexBufferStride(stream); var b=new byte[v.Length*stride];
      foreach (var d in GetVertexAttributes().Where(d=>d.stream==stream)) for (int i=0,o=GetVertexAttributeOffset(d.attribute);i<v.Length;i++) for (int c=0;c<d.dimension;c++)
      { var value=d.attribute==VertexAttribute.Position?v[i][c]:c==0?uvs[i].x:uvs[i].y;
        var bytes=d.format==VertexAttributeFormat.Float16?BitConverter.GetBytes(Half(value)):BitConverter.GetBytes(value); bytes.CopyTo(b,i*stride+o+c*bytes.Length); }
      return new GraphicsBuffer(v.Length,stride,b);
    }
    /// <summary>
    /// IEEE binary16 by truncation; values too small for a normal half become zero.
    /// </summary>
    static ushort Half(float f) { int u=BitConverter.SingleToInt32Bits(f), e=(u>>23&0xff)-112; return (ushort)(u>>16&0x8000|(e<=0?0:e<<10|u>>13&0x3ff)); }
    /// <summary>
    /// Every submesh's indices one after another; baseVertex is always 0 here.
    /// </summary>
    public GraphicsBuffer GetIndexBuffer()
    { int s=indexFormat==IndexFormat.UInt16?2:4; var all=subs.SelectMany(t=>t).ToArray(); var b=new byte[all.Length*s];
      for (int i=0;i<all.Length;i++) (s==2?BitConverter.GetBytes((ushort)all[i]):BitConverter.GetBytes(all[i])).CopyTo(b,i*s);
      return new GraphicsBuffer(all.Length,s,b);
    }
    public SubMeshDescriptor GetSubMesh(int index) => new(){indexStart=subs.Take(index).Sum(t=>t.Length),indexCount=subs[index].Length,topology=MeshTopology.Triangles};
    internal override Object Copy() { var m=(Mesh)MemberwiseClone(); m.subs=new(subs); return m; }
    /// <summary>
    /// A closed prism of the given sides around the y axis, from -half to half: 4 sides make the unit cube.
    /// </summary>
    internal static Mesh Prism(int sides, float half)
    { float r=sides==4?.7071f:.5f; var v=new Vector3[sides*2]; var uv=new Vector2[v.Length]; var t=new List<int>();
      for (int i=0;i<sides;i++)
      { float a=(i+.5f)*2*Mathf.PI/sides; int j=(i+1)%sides, k=i+sides;
        v[i]=new Vector3(Mathf.Cos(a)*r,-half,Mathf.Sin(a)*r); v[k]=new Vector3(v[i].x,half,v[i].z); uv[i]=new Vector2(i/(float)sides,0); uv[k]=new Vector2(i/(float)sides,1);
        t.AddRange(new[]{i,k,j,j,k,j+sides}); if (i>1) t.AddRange(new[]{0,i-1,i,sides,k,k-1});
      }
      return new Mesh{name="Prism"+sides,vertices=v,uv=uv,triangles=t.ToArray()};
    }
  }
  public sealed class GraphicsBuffer : IDisposable
  { readonly byte[] data; public int count { get; } public int stride { get; }
    internal GraphicsBuffer(int count, int stride, byte[] data) { this.count=count; this.stride=stride; this.data=data; }
    public void GetData(Array data) => Buffer.BlockCopy(this.data,0,data,0,Math.Min(this.data.Length,Buffer.ByteLength(data)));
    public void Dispose() { }
  }
}

namespace UnityEngine.Rendering
{ public enum IndexFormat { UInt16, UInt32 }
  public enum VertexAttribute { Position, TexCoord0=4 }
  public enum VertexAttributeFormat { Float32, Float16 }
  public struct VertexAttributeDescriptor
  { public VertexAttribute attribute; public VertexAttributeFormat format; public int dimension, stream;
    public VertexAttributeDescriptor(VertexAttribute attribute=VertexAttribute.Position, VertexAttributeFormat format=VertexAttributeFormat.Float32, int dimension=3, int stream=0)
    { this.attribute=attribute; this.format=format; this.dimension=dimension; this.stream=stream; }
  }
  public struct SubMeshDescriptor { public int indexStart, indexCount, baseVertex; public MeshTopology topology; }
}
