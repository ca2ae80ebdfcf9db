// Part of the content-pipeline stand-in: the level "LevelCubes", a ZDQContentPipelineFiles.ZombieLevelFile in its
// plainest working form (uncompressed, opaque only), computed from the short description below: a ground floor over the
// whole 200 x 50 x 200 grid, walls round its edge and a few inside, a tower of stone up to each place a player starts,
// zombie and pickup spawns on a grid over the ground, and one dark corner.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using ZDQContentPipelineFiles;

namespace ContentWriter
{
	static class Level
	{
		/// <summary>The grid (WorldCubes.CanvasDimensions); cell (x, y, z) spans [x, x+1) × [y, y+1) × [z, z+1), Y up.</summary>
		const int SizeX = 200, SizeY = 50, SizeZ = 200;

		/// <summary>Block types (ZombieLevelBlockTypeLookup; 0 is empty, any other is solid) and their colours.</summary>
		const byte MudAndGrass = 5, PlainStone = 10;
		static readonly Dictionary<byte, Color> Colours = new Dictionary<byte, Color>
		{
			[MudAndGrass] = new Color(104, 132, 70), [PlainStone] = new Color(150, 150, 146),
		};

		/// <summary>Boxes of solid cells, both corners included.</summary>
		static readonly (int X0, int Y0, int Z0, int X1, int Y1, int Z1, byte Type)[] Solids =
		{
			(0, 0, 0, 199, 0, 199, MudAndGrass),																// the ground
			(0, 1, 0, 199, 3, 0, PlainStone), (0, 1, 199, 199, 3, 199, PlainStone),								// round the edge
			(0, 1, 0, 0, 3, 199, PlainStone), (199, 1, 0, 199, 3, 199, PlainStone),
			(60, 1, 20, 60, 3, 90, PlainStone), (100, 1, 110, 160, 3, 110, PlainStone),							// inside
			(30, 1, 180, 90, 2, 180, PlainStone), (120, 1, 135, 120, 4, 190, PlainStone),
		};

		/// <summary>
		/// Where players start: player 1's start points (PlayerBadgesLevelsScoringAndSettings.delaStartLocations; player 2
		/// stands 2 cells off) and the online spawn points (OnlineWorld). Each stands on a 5 × 5 tower of stone that
		/// reaches from the ground up to the cell below it.
		/// </summary>
		static readonly (int X, int Y, int Z)[] Starts =
		{
			(21, 1, 120), (183, 10, 50), (142, 28, 97), (144, 14, 131), (80, 3, 150), (47, 12, 62), (54, 12, 164),
			(147, 1, 175), (96, 20, 62),
			(180, 1, 163), (177, 1, 103), (40, 2, 103), (66, 3, 44), (99, 20, 57), (134, 28, 62), (138, 28, 97),
			(164, 18, 34), (85, 2, 132), (32, 12, 162),
		};

		/// <summary>Zombie and pickup spawns: every SpawnStep-th cell in X and Z, on the ground where 3 cells are free.</summary>
		const int SpawnStep = 6;

		/// <summary>
		/// The placement loops (World.cs) retry until they have placed their count on distinct spawns farther than 31
		/// (zombies) or 40 (pickups) cells in XZ from the player, or from both online spawn points; the most at once is
		/// the test level's 100 zombies. Checked below for every pair of start points at the larger distance.
		/// </summary>
		const int MostPlacedAtOnce = 100, PlacementDistance = 40;

		/// <summary>Light: value / 255 is the ambient light of a cell; spawns darker than 128 also take crawling robots.</summary>
		const byte Light = 200, Dark = 64;
		static readonly (int X0, int Z0, int X1, int Z1) DarkCorner = (0, 0, 40, 40);

		static int Index(int x, int y, int z)
		{
			return x + z * SizeX + y * SizeX * SizeZ;
		}

		public static void Write(string contentDir)
		{
			var cells = new byte[SizeX * SizeY * SizeZ];
			void Fill(int x0, int y0, int z0, int x1, int y1, int z1, byte type)
			{
				for (int y = y0; y <= y1; y++)
				{
					for (int z = z0; z <= z1; z++)
					{
						for (int x = x0; x <= x1; x++)
						{
							cells[Index(x, y, z)] = type;
						}
					}
				}
			}
			foreach (var s in Solids)
			{
				Fill(s.X0, s.Y0, s.Z0, s.X1, s.Y1, s.Z1, s.Type);
			}
			foreach (var s in Starts)
			{
				Fill(s.X - 2, 1, s.Z - 2, s.X + 2, s.Y - 1, s.Z + 2, PlainStone);
			}
			// outside the grid is solid (the world's edges), except above it
			bool Solid(int x, int y, int z) => y < SizeY
				&& (x < 0 || y < 0 || z < 0 || x >= SizeX || z >= SizeZ || cells[Index(x, y, z)] != 0);

			var light = Enumerable.Repeat(Light, cells.Length).ToArray();
			for (int y = 0; y < SizeY; y++)
			{
				for (int z = DarkCorner.Z0; z <= DarkCorner.Z1; z++)
				{
					for (int x = DarkCorner.X0; x <= DarkCorner.X1; x++)
					{
						light[Index(x, y, z)] = Dark;
					}
				}
			}

			var spawns = new List<(int X, int Y, int Z)>();
			for (int z = SpawnStep / 2; z < SizeZ; z += SpawnStep)
			{
				for (int x = SpawnStep / 2; x < SizeX; x += SpawnStep)
				{
					if (Solid(x, 0, z) && !Solid(x, 1, z) && !Solid(x, 2, z) && !Solid(x, 3, z))
					{
						spawns.Add((x, 1, z));
					}
				}
			}
			bool Far((int X, int Y, int Z) start, (int X, int Y, int Z) spawn) => (start.X - spawn.X) * (start.X - spawn.X)
				+ (start.Z - spawn.Z) * (start.Z - spawn.Z) > PlacementDistance * PlacementDistance;
			foreach (var a in Starts)
			{
				foreach (var b in Starts)
				{
					if (spawns.Count(s => Far(a, s) && Far(b, s)) < MostPlacedAtOnce)
					{
						throw new InvalidOperationException($"LevelCubes: too few spawns far from {a} and {b}");
					}
				}
			}

			// solid cells (x, y, z, type), and the faces of solid cells that look into an empty one: two clockwise
			// triangles each, coloured by the block type and lit by the light of the cell in front
			var collision = new List<byte>();
			var vertices = new List<ZombieLevelVertex>();
			for (int y = 0; y < SizeY; y++)
			{
				for (int z = 0; z < SizeZ; z++)
				{
					for (int x = 0; x < SizeX; x++)
					{
						byte type = cells[Index(x, y, z)];
						if (type == 0)
						{
							continue;
						}
						collision.AddRange(new[] { (byte)x, (byte)y, (byte)z, type });
						var cell = new Vector3(x, y, z);
						foreach (var (normal, corner, u, v) in Models.BoxFaces(cell, cell + Vector3.One))
						{
							var front = cell + normal;
							if (Solid((int)front.X, (int)front.Y, (int)front.Z))
							{
								continue;
							}
							byte lit = front.Y < SizeY ? light[Index((int)front.X, (int)front.Y, (int)front.Z)] : Light;
							ZombieLevelVertex At(Vector3 offset, Vector2 texCoord) => new ZombieLevelVertex(corner + offset, normal,
								texCoord, Colours[type], new Color(lit, lit, lit));
							vertices.AddRange(new[]
							{
								At(Vector3.Zero, Vector2.Zero), At(v, Vector2.UnitY), At(u + v, Vector2.One),
								At(Vector3.Zero, Vector2.Zero), At(u + v, Vector2.One), At(u, Vector2.UnitX),
							});
						}
					}
				}
			}

			string bytes = "ArrayReader`1[[System.Byte, mscorlib]]";
			string[] readers = Models.Names("ReflectiveReader`1[[ZDQContentPipelineFiles.ZombieLevelFile, ZDQContentPipelineFiles]]",
				"Int32Reader", "SingleReader", "VertexBufferReader", "VertexDeclarationReader", bytes, "ByteReader");
			void Bytes(BinaryWriter w, byte[] data)
			{
				w.Write7BitEncodedInt(Models.Id(readers, bytes));
				w.Write((uint)data.Length);
				w.Write(data);
			}
			Xnb.Write(Path.Combine(contentDir, "LevelCubes.xnb"), readers, w =>
			{
				w.Write(0);											// fversion
				w.Write(0);											// misc_i1
				w.Write(0);											// misc_i2
				w.Write(0f);										// misc_f1
				w.Write(0f);										// misc_f2
				w.Write7BitEncodedInt(Models.Id(readers, "VertexBufferReader"));
				Models.WriteVertexBuffer(w, ZombieLevelVertex.VertexDeclaration, vertices, v =>	// vertexBuffer
				{
					Models.Raw(w, v.vertexPosition);
					w.Write(v.normal.PackedValue);
					w.Write(v.texCoords.PackedValue);
					w.Write(v.baseColour.PackedValue);
					w.Write(v.lightingColour.PackedValue);
				});
				w.Write(vertices.Count / 3);						// numOpaquePolygons
				w.Write(0);											// numTranslucentPolygons
				Bytes(w, collision.ToArray());						// collisionCubeData
				Bytes(w, spawns.SelectMany(s => new[] { (byte)s.X, (byte)s.Y, (byte)s.Z }).ToArray());	// spawnPositionData
				Bytes(w, light);									// lightTransferData
			});
		}
	}
}
