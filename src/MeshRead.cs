/*
 * Makes a CPU-readable copy of a mesh so its vertices can be moved. Readable meshes are simply
 * instantiated. Otherwise each vertex stream and the index buffer are read back from the GPU into
 * byte arrays. Positions and the first UV channel are decoded from Float32 or Float16, and
 * triangle submeshes are rebuilt. Normals and tangents are then recalculated rather than copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace HearthfirePizzeria
{ internal static class MeshRead
  { internal static Mesh Copy(Mesh source)
    { // A readable mesh can simply be duplicated.
      if (source.isReadable) return UnityEngine.Object.Instantiate(source);

      // For a non-readable mesh, copy the raw vertex and index buffers.
      var mesh=new Mesh(); mesh.name=source.name+"_HearthfireCopy"; mesh.indexFormat=source.indexFormat;
      // One byte array per stream. Data is read as 32-bit words, rounded up, so stride 12 with 5
      // vertices gives 60 bytes or 15 words. The buffer is released by the using block.
      var buffers=new Dictionary<int,byte[]>(); foreach(var attr in source.GetVertexAttributes()) if(!buffers.ContainsKey(attr.stream)) { using(var b=source.GetVertexBuffer(attr.stream)) { var words=new uint[(b.count*b.stride+3)/4]; b.GetData(words); var bytes=new byte[words.Length*4]; Buffer.BlockCopy(words,0,bytes,0,bytes.Length); buffers[attr.stream]=bytes; } }
      var vertices=new Vector3[source.vertexCount]; var uv=new Vector2[source.vertexCount];
      // Without TexCoord0 the UV array stays all zero.
      for(int i=0;i<vertices.Length;i++) { vertices[i]=Read(source,buffers,VertexAttribute.Position,i); if(source.HasVertexAttribute(VertexAttribute.TexCoord0)) { var t=Read(source,buffers,VertexAttribute.TexCoord0,i); uv[i]=new Vector2(t.x,t.y);} }
      mesh.vertices=vertices; mesh.uv=uv;
      byte[] indexBytes; using(var b=source.GetIndexBuffer()) { indexBytes=new byte[b.count*b.stride]; b.GetData(indexBytes); }
      mesh.subMeshCount=source.subMeshCount;
      // Any submesh that isn't a triangle list makes the whole copy fail.
      for(int sub=0;sub<source.subMeshCount;sub++) { var desc=source.GetSubMesh(sub); if(desc.topology!=MeshTopology.Triangles) throw new InvalidOperationException("Non-triangle kiln mesh");
        int stride=source.indexFormat==IndexFormat.UInt16?2:4; var tris=new int[desc.indexCount];
        // Byte offset is (indexStart+i)*stride; indexStart 30, i=2 and stride 2 give 64. Adding
        // baseVertex lets each index point into the single rebuilt vertex array.
        for(int i=0;i<tris.Length;i++) { int o=(desc.indexStart+i)*stride; tris[i]=(int)(stride==2?BitConverter.ToUInt16(indexBytes,o):BitConverter.ToUInt32(indexBytes,o))+desc.baseVertex; }
        mesh.SetTriangles(tris,sub); }
      mesh.RecalculateBounds();mesh.RecalculateNormals();mesh.RecalculateTangents();return mesh;
    }
    static Vector3 Read(Mesh mesh,Dictionary<int,byte[]> streams,VertexAttribute attr,int i)
    { int stream=mesh.GetVertexAttributeStream(attr), offset=mesh.GetVertexAttributeOffset(attr)+i*mesh.GetVertexBufferStride(stream), dimension=mesh.GetVertexAttributeDimension(attr); var format=mesh.GetVertexAttributeFormat(attr); var bytes=streams[stream]; Vector3 v=Vector3.zero;
      // Unity stores vertex positions generally as float32 or optional float16;
      // read the public binary ABI rather than requiring mesh read access.
      for(int c=0;c<Math.Min(dimension,3);c++) { float n; if(format==VertexAttributeFormat.Float32) n=BitConverter.ToSingle(bytes,offset+c*4); else if(format==VertexAttributeFormat.Float16) n=Half(BitConverter.ToUInt16(bytes,offset+c*2)); else throw new InvalidOperationException("Unsupported kiln vertex format "+format); v[c]=n; }
      return v;
    }
    // Small deterministic IEEE-754 binary16 converter for prefab vertex buffers.
    static float Half(ushort h) { int sign=(h&0x8000)!=0?-1:1, exp=(h>>10)&0x1f, mant=h&0x3ff; if(exp==0) return sign*(float)Math.Pow(2,-14)*(mant/1024f); if(exp==31) return mant==0?sign*float.PositiveInfinity:float.NaN; return sign*(float)Math.Pow(2,exp-15)*(1+mant/1024f); }
  }
}
