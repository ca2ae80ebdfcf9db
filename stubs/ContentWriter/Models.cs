// Part of the content-pipeline stand-in: the models. The stock models are boxes, a sphere and a quad with position,
// normal and texture coordinate and one BasicEffect material, as MonoGame's ModelReader takes them; the six
// WeaponModels and the Zombie CustomModel go through the ReflectiveReader MonoGame uses for the game's own types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ContentWriter
{
	static class Models
	{
		internal const string Reader = "Microsoft.Xna.Framework.Content.";
		static readonly string[] ModelReaders = Names("ModelReader", "VertexBufferReader", "VertexDeclarationReader",
			"IndexBufferReader", "BasicEffectReader", "StringReader");

		/// <summary>The white texture of the textured models' material, written beside them as the pipeline would.</summary>
		const string ModelTexture = "ModelTexture_0";

		/// <summary>Instances per draw call of CustomModel (its MAX_INSTANCE_PER_DRAW_CALL).</summary>
		const int ZombieInstancesPerDraw = 34;

		/// <summary>Triangles of VertexPositionNormalTexture, each front face clockwise (kept by XNA's default culling).</summary>
		sealed class Mesh
		{
			public readonly List<VertexPositionNormalTexture> Vertices = new List<VertexPositionNormalTexture>();
			public readonly List<ushort> Indices = new List<ushort>();

			Mesh Quad(params VertexPositionNormalTexture[] clockwise)
			{
				int first = Vertices.Count;
				Vertices.AddRange(clockwise);
				foreach (int i in new[] { 0, 1, 2, 0, 2, 3 })
				{
					Indices.Add((ushort)(first + i));
				}
				return this;
			}

			public Mesh Box(Vector3 min, Vector3 max)
			{
				foreach (var (normal, corner, u, v) in BoxFaces(min, max))
				{
					Quad(new VertexPositionNormalTexture(corner, normal, Vector2.Zero),
						new VertexPositionNormalTexture(corner + v, normal, Vector2.UnitY),
						new VertexPositionNormalTexture(corner + u + v, normal, Vector2.One),
						new VertexPositionNormalTexture(corner + u, normal, Vector2.UnitX));
				}
				return this;
			}

			/// <summary>A UV sphere seen from outside, or from inside (a sky dome).</summary>
			public Mesh Sphere(float radius, int rings, int segments, bool inside)
			{
				VertexPositionNormalTexture At(int ring, int segment)
				{
					float theta = MathHelper.Pi * ring / rings, phi = MathHelper.TwoPi * segment / segments;
					var normal = new Vector3(MathF.Sin(theta) * MathF.Cos(phi), MathF.Cos(theta), MathF.Sin(theta) * MathF.Sin(phi));
					return new VertexPositionNormalTexture(normal * radius, inside ? -normal : normal,
						new Vector2((float)segment / segments, (float)ring / rings));
				}
				for (int r = 0; r < rings; r++)
				{
					for (int s = 0; s < segments; s++)
					{
						// going down a ring then along a segment turns clockwise seen from outside
						if (inside)
						{
							Quad(At(r, s), At(r, s + 1), At(r + 1, s + 1), At(r + 1, s));
						}
						else
						{
							Quad(At(r, s), At(r + 1, s), At(r + 1, s + 1), At(r, s + 1));
						}
					}
				}
				return this;
			}

			/// <summary>A square in the XZ plane facing up.</summary>
			public Mesh QuadXZ(float halfSize)
			{
				var normal = Vector3.Up;
				return Quad(new VertexPositionNormalTexture(new Vector3(-halfSize, 0, -halfSize), normal, Vector2.Zero),
					new VertexPositionNormalTexture(new Vector3(halfSize, 0, -halfSize), normal, Vector2.UnitX),
					new VertexPositionNormalTexture(new Vector3(halfSize, 0, halfSize), normal, Vector2.One),
					new VertexPositionNormalTexture(new Vector3(-halfSize, 0, halfSize), normal, Vector2.UnitY));
			}

			public BoundingSphere Bounds()
			{
				var box = BoundingBox.CreateFromPoints(Vertices.Select(v => v.Position));
				Vector3 centre = (box.Min + box.Max) / 2;
				return new BoundingSphere(centre, Vertices.Max(v => Vector3.Distance(v.Position, centre)));
			}
		}

		/// <summary>The six faces of a box: the outward normal, a corner, and the edges u, v from it (u × v along the normal).</summary>
		internal static IEnumerable<(Vector3 Normal, Vector3 Corner, Vector3 U, Vector3 V)> BoxFaces(Vector3 min, Vector3 max)
		{
			Vector3 size = max - min;
			Vector3[] axes = { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ };
			for (int a = 0; a < 3; a++)
			{
				Vector3 normal = axes[a], u = axes[(a + 1) % 3] * size, v = axes[(a + 2) % 3] * size;
				yield return (normal, min + normal * size, u, v);
				yield return (-normal, min, v, u);
			}
		}

		/// <summary>One mesh with one part, on its own bone (a child of the root bone).</summary>
		sealed record Part(string Name, Mesh Mesh, Matrix Bone);

		static Part[] Parts(params Mesh[] meshes)
		{
			return meshes.Select((mesh, i) => new Part("Mesh" + i, mesh, Matrix.Identity)).ToArray();
		}

		/// <summary>Animation by one mesh per frame: the frames bob up and down.</summary>
		static Part[] Frames(int count, Func<float, Mesh> frameAtHeight)
		{
			return Enumerable.Range(0, count)
				.Select(f => new Part("Frame" + f, frameAtHeight(0.04f * MathF.Sin(MathHelper.TwoPi * f / count)), Matrix.Identity))
				.ToArray();
		}

		static Mesh Box(float x0, float y0, float z0, float x1, float y1, float z1)
		{
			return new Mesh().Box(new Vector3(x0, y0, z0), new Vector3(x1, y1, z1));
		}

		/// <summary>The stock models (asset, whether the material has a texture, the meshes), in world units
		/// (a level cube is 1). Textured are those the game draws with the material's texture on.</summary>
		static readonly (string Asset, bool Textured, Part[] Parts)[] StockModels =
		{
			("SkyUnitRadius", false, Parts(new Mesh().Sphere(1, 8, 16, true))),
			("Ocean", false, Parts(new Mesh().QuadXZ(1))),
			("Helicopter", true, new[]
			{
				// Bones: 0 root, 1 body, 2 main rotor, 3 tail rotor (the renderer spins bones 2 and 3 about their Y)
				new Part("Body", Box(-1.2f, 0, -2.5f, 1.2f, 2.2f, 2.5f).Box(new Vector3(-0.3f, 1.2f, 2.5f), new Vector3(0.3f, 1.8f, 7)),
					Matrix.Identity),
				new Part("MainRotor", Box(-5, 0, -0.2f, 5, 0.05f, 0.2f).Box(new Vector3(-0.2f, 0, -5), new Vector3(0.2f, 0.05f, 5)),
					Matrix.CreateTranslation(0, 2.3f, 0)),
				new Part("TailRotor", Box(-1, 0, -0.1f, 1, 0.05f, 0.1f).Box(new Vector3(-0.1f, 0, -1), new Vector3(0.1f, 0.05f, 1)),
					Matrix.CreateRotationZ(MathHelper.PiOver2) * Matrix.CreateTranslation(0.35f, 1.5f, 6.6f)),
			}),
			("DellaArm", true, Parts(Box(-0.04f, -0.04f, -0.3f, 0.04f, 0.04f, 0.1f))),
			("LaserScope", false, Parts(Box(-0.5f, -0.5f, -100, 0.5f, 0.5f, 0))),
			("Dog", true, Frames(4, y => Box(-0.25f, 0.3f + y, -0.6f, 0.25f, 0.8f + y, 0.6f)
				.Box(new Vector3(-0.15f, 0.6f + y, -0.9f), new Vector3(0.15f, 0.9f + y, -0.6f)))),
			("DroneBolt", false, Parts(Box(-0.05f, -0.05f, -0.2f, 0.05f, 0.05f, 0.2f))),
			("ManWalk", true, Frames(4, y => Box(-0.3f, y, -0.15f, 0.3f, 1.8f + y, 0.15f))),
			("ParticlePrimitives", false, Parts(Box(-0.5f, -0.5f, -0.5f, 0.5f, 0.5f, 0.5f),
				new Mesh().Sphere(0.5f, 6, 12, false), new Mesh().Sphere(0.5f, 3, 5, false), Box(-0.2f, -0.5f, -0.2f, 0.2f, 0.5f, 0.2f))),
		};

		/// <summary>The WeaponModels: a gun-shaped box of each length along -Z.</summary>
		static readonly (string Asset, float Length)[] Weapons =
		{
			("WeaponPistol", 0.25f), ("WeaponMachineGun", 0.6f), ("WeaponRifle", 0.9f),
			("WeaponShotgun", 0.8f), ("WeaponGrenade", 0.1f), ("WeaponFlameThrower", 0.7f),
		};

		public static void Write(string contentDir)
		{
			foreach (var (asset, textured, parts) in StockModels)
			{
				// LanmeLin's ParticlePrimitives goes where its loaders look, SyvoFenContent beside Content
				string dir = asset == "ParticlePrimitives" ? Program.SyvoFenDir(contentDir) : contentDir;
				WriteModel(Path.Combine(dir, asset + ".xnb"), null, asset, textured, parts);
			}
			foreach (var (asset, length) in Weapons)
			{
				WriteModel(Path.Combine(contentDir, asset + ".xnb"), GameType("ReflectiveReader", "WeaponModel"), asset, false,
					Parts(Box(-0.03f, -0.05f, -length, 0.03f, 0.05f, 0)));
			}
			Textures.Write(Path.Combine(contentDir, ModelTexture + ".xnb"), 4, 4);
			WriteZombie(Path.Combine(contentDir, "Zombie.xnb"));
		}

		/// <summary>A Model (ModelReader), or a WeaponModel holding one when rootReader is given.</summary>
		static void WriteModel(string path, string rootReader, string name, bool textured, Part[] parts)
		{
			string[] readers = rootReader == null ? ModelReaders : ModelReaders.Prepend(rootReader).ToArray();
			int Id(string reader) => Models.Id(readers, reader);
			void Name(BinaryWriter w, string text)
			{
				w.Write7BitEncodedInt(Id("StringReader"));
				w.Write(text);
			}

			Xnb.Write(path, readers, w =>
			{
				if (rootReader != null)
				{
					w.Write7BitEncodedInt(Id("ModelReader"));		// WeaponModel.weaponModel
				}
				// bones: the root, then one per part; references are index + 1 (0 = none), one byte each
				w.Write((uint)(parts.Length + 1));
				Name(w, name);
				Raw(w, Matrix.Identity);
				foreach (Part part in parts)
				{
					Name(w, part.Name);
					Raw(w, part.Bone);
				}
				w.Write((byte)0);									// the root: no parent, the part bones as children
				w.Write((uint)parts.Length);
				for (int i = 0; i < parts.Length; i++)
				{
					w.Write((byte)(i + 2));
				}
				foreach (Part part in parts)
				{
					w.Write((byte)1);								// a part bone: the root as parent, no children
					w.Write(0u);
				}
				// meshes: one part each, sharing the vertex buffer, index buffer and material (shared resources 1-3)
				w.Write(parts.Length);
				int vertexOffset = 0, startIndex = 0;
				for (int i = 0; i < parts.Length; i++)
				{
					Mesh mesh = parts[i].Mesh;
					BoundingSphere bounds = mesh.Bounds();
					Name(w, parts[i].Name);
					w.Write((byte)(i + 2));							// its bone
					Raw(w, bounds.Center);
					w.Write(bounds.Radius);
					w.Write7BitEncodedInt(0);						// tag
					w.Write(1);										// one part
					w.Write(vertexOffset);
					w.Write(mesh.Vertices.Count);
					w.Write(startIndex);
					w.Write(mesh.Indices.Count / 3);
					w.Write7BitEncodedInt(0);						// tag
					w.Write7BitEncodedInt(1);
					w.Write7BitEncodedInt(2);
					w.Write7BitEncodedInt(3);
					vertexOffset += mesh.Vertices.Count;
					startIndex += mesh.Indices.Count;
				}
				w.Write((byte)1);									// the root bone
				w.Write7BitEncodedInt(0);							// tag
			},
			w =>
			{
				w.Write7BitEncodedInt(Id("VertexBufferReader"));
				WriteVertexBuffer(w, parts.SelectMany(p => p.Mesh.Vertices).ToArray());
			},
			w =>
			{
				// indices count from each part's first vertex (ModelMeshPart.VertexOffset)
				ushort[] indices = parts.SelectMany(p => p.Mesh.Indices).ToArray();
				w.Write7BitEncodedInt(Id("IndexBufferReader"));
				w.Write(true);										// 16-bit
				w.Write(indices.Length * 2);
				Raw(w, indices);
			},
			w =>
			{
				w.Write7BitEncodedInt(Id("BasicEffectReader"));
				w.Write(textured ? ModelTexture : "");				// external reference to the texture
				Raw(w, Vector3.One, Vector3.Zero, Vector3.Zero);	// diffuse, emissive, specular colour
				w.Write(16f);										// specular power
				w.Write(1f);										// alpha
				w.Write(false);										// vertex colours
			});
		}

		/// <summary>
		/// The Zombie CustomModel: a box-shaped body of 36 vertices (12 triangles) per instance and one animation frame.
		/// The vertex-data texture (Vector4) holds each frame's vertex positions, frame f in row f (vertexOffset =
		/// f * width); the vertex buffer (VertexPositionNormalTexture) holds the body once per instance slot of a draw
		/// call, with TEXCOORD0 = (slot, vertex index in the instance), so a shader may place it by Inst_Transforms[slot].
		/// </summary>
		static void WriteZombie(string path)
		{
			string frames = GameType("ListReader", "PersonModelAnimFrame"), frame = GameType("ReflectiveReader", "PersonModelAnimFrame");
			string[] readers = Names(GameType("ReflectiveReader", "CustomModel"), "Texture2DReader", "VertexBufferReader",
				"VertexDeclarationReader", "Int32Reader", frames, frame, "StringReader");

			Mesh box = Box(-0.3f, 0, -0.15f, 0.3f, 1.8f, 0.15f);
			VertexPositionNormalTexture[] body = box.Indices.Select(i => box.Vertices[i]).ToArray();
			Vector4[] positions = body.Select(v => new Vector4(v.Position, 1)).ToArray();
			VertexPositionNormalTexture[] instances = Enumerable.Range(0, ZombieInstancesPerDraw)
				.SelectMany(slot => body.Select((v, i) => new VertexPositionNormalTexture(v.Position, v.Normal, new Vector2(slot, i))))
				.ToArray();

			Xnb.Write(path, readers, w =>
			{
				w.Write7BitEncodedInt(Id(readers, "Texture2DReader"));			// vertexDataTexture
				WriteTexture(w, SurfaceFormat.Vector4, body.Length, 1, MemoryMarshal.AsBytes(positions.AsSpan()).ToArray());
				w.Write7BitEncodedInt(Id(readers, "VertexBufferReader"));		// indicesVertexBuffer
				WriteVertexBuffer(w, instances);
				w.Write(body.Length);											// maximumNumberOfVerticesPerInstance
				w.Write7BitEncodedInt(Id(readers, frames));						// animFrames
				w.Write(1);
				w.Write7BitEncodedInt(Id(readers, frame));
				w.Write7BitEncodedInt(Id(readers, "StringReader"));				// name
				w.Write("Stand");
				w.Write(body.Length);											// numIndicesUsed
				w.Write(body.Length);											// numIndices
				w.Write(0);														// vertexOffset
			});
		}

		/// <summary>A VertexBuffer (VertexBufferReader): the declaration, the count, then each vertex as the declaration
		/// lays it out (not as the struct lies in memory: .NET aligns a HalfVector4 to 8 bytes).</summary>
		internal static void WriteVertexBuffer<T>(BinaryWriter w, VertexDeclaration declaration, IReadOnlyCollection<T> vertices,
			Action<T> writeVertex)
		{
			w.Write(declaration.VertexStride);
			VertexElement[] elements = declaration.GetVertexElements();
			w.Write(elements.Length);
			foreach (VertexElement e in elements)
			{
				w.Write(e.Offset);
				w.Write((int)e.VertexElementFormat);
				w.Write((int)e.VertexElementUsage);
				w.Write(e.UsageIndex);
			}
			w.Write((uint)vertices.Count);
			long start = w.BaseStream.Position;
			foreach (T vertex in vertices)
			{
				writeVertex(vertex);
			}
			if (w.BaseStream.Position - start != (long)declaration.VertexStride * vertices.Count)
			{
				throw new InvalidOperationException(typeof(T).Name + ": the vertices written are not of the declaration's stride");
			}
		}

		static void WriteVertexBuffer(BinaryWriter w, VertexPositionNormalTexture[] vertices)
		{
			WriteVertexBuffer(w, VertexPositionNormalTexture.VertexDeclaration, vertices, v =>
			{
				Raw(w, v.Position, v.Normal);
				Raw(w, v.TextureCoordinate);
			});
		}

		/// <summary>A Texture2D (Texture2DReader) of one mip level.</summary>
		internal static void WriteTexture(BinaryWriter w, SurfaceFormat format, int width, int height, byte[] pixels)
		{
			w.Write((int)format);
			w.Write(width);
			w.Write(height);
			w.Write(1);
			w.Write(pixels.Length);
			w.Write(pixels);
		}

		/// <summary>Values as they lie in memory (little endian): matrices, vectors, indices.</summary>
		internal static void Raw<T>(BinaryWriter w, params T[] values) where T : struct
		{
			w.Write(MemoryMarshal.AsBytes(values.AsSpan()));
		}

		/// <summary>Full reader names ("ModelReader" is MonoGame's Microsoft.Xna.Framework.Content.ModelReader).</summary>
		internal static string[] Names(params string[] readers)
		{
			return readers.Select(r => r.StartsWith(Reader) ? r : Reader + r).ToArray();
		}

		/// <summary>The type id that writes an object with this reader: its place in the file's reader list, plus 1.</summary>
		internal static int Id(string[] readers, string reader)
		{
			return Array.IndexOf(readers, Names(reader)[0]) + 1;
		}

		/// <summary>A generic MonoGame reader of one of the game's types (assembly ZombieDeathQuota).</summary>
		static string GameType(string reader, string type)
		{
			return Reader + reader + "`1[[ZombieDeathQuota." + type + ", ZombieDeathQuota]]";
		}
	}
}
