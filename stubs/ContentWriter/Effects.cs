// Part of the content-pipeline stand-in: every Effect the game and LanmeLin load, as MGFX version 10 (OpenGL) in an XNB,
// with trivial GLSL. Each effect declares every parameter its code sets, with the class, type and array length the
// code expects, in the layout MonoGame 3.8.3's EffectReader reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ContentWriter
{
	static class Effects
	{
		/// <summary>
		/// One effect. Params: groups "kind name name ..." separated by ';', kind M (Matrix), f, f2, f3, f4 (Single
		/// scalar, vectors) or T (Texture2D), with "[n]" for arrays of n. The vertex shader transforms the position by the
		/// plain matrices in the order given; the pixel shader samples the first texture, else outputs the first plain f4,
		/// else white. PixelOnly: no vertex shader (used through SpriteBatch, whose texture is sampler 0).
		/// Instanced (CustomModel's PersonShader): each instance is first placed by its Inst_Transforms[slot] and its
		/// colour is scaled by its Inst_DirectLighting[slot], the slot being the vertex's TEXCOORD0.x (Models.cs).
		/// </summary>
		record Fx(string Name, string Params, bool PixelOnly = false, int Techniques = 1, bool Instanced = false);

		static readonly Fx[] Game =
		{
			new("OceanEffect", "M World View Projection; T ReflectionTex OceanNormalmap OceanNormalmap2;"
				+ " f animOcean WaterReflectRot nWaterTexRepeats ReflectionStrength SpecularPower FogStart_G FogEnd_G FogStrength_G;"
				+ " f3 EyePosition EyeDirection OceanColor DirLight0Direction FogColor FogColor_G AmbientLightColor"
				+ " DirLight0DiffuseColor DirLight0SpecularColor"),
			new("SkyMiscEffect", "M World View Projection; T SkyTex; f3 FogColor; f FogStrength"),
			new("WeaponShader", "M World ViewProj; f3 AmbientLight DirectLight FogColor EyePosition Spotlight_Pos Spotlight_Dir"
				+ " Spotlight_Colour Spotlight_Cone PointLight_Pos PointLight_Colour; f FogStart FogEnd Spotlight_On"
				+ " Spotlight_Range Spotlight_LinearFalloff PointLight_On PointLight_Range PointLight_LinearFalloff"),
			new("PersonShader", "M View Projection; T ClothingTexture ClothingExtraTexture VertexDataTexture;"
				+ " f VertexDataTexture_Width VertexDataTexture_Height FogStart FogEnd Spotlight_Range Spotlight_On"
				+ " Spotlight_On_P2 PointLight_On PointLight_Range PointLight_On_P2 PointLight_Range_P2;"
				+ " f3 EyePosition FogColor DelRoboCol Spotlight_Colour Spotlight_Cone Spotlight_Pos Spotlight_Dir"
				+ " Spotlight_Pos_P2 Spotlight_Dir_P2 PointLight_Pos PointLight_Colour PointLight_Pos_P2 PointLight_Colour_P2;"
				+ " f3[34] Inst_VertexOffset_numVerticesUsed_E1; M[34] Inst_Transforms; f4[34] Inst_DirectLighting",
				Instanced: true),
			new("CubeEmitterEffect", "M RotAndScaleMat ViewProjMat; M[30] BirthFramePositions; f FogStart FogEnd;"
				+ " f3 FogColor EyePosition; f4 emitterColourMult"),
			new("MultiplayerExtras", "M ViewProjection; T ZoneTex; f4[192] ZoneInstances"),
			new("ShadowEffect", "M ViewProj; T CubeLookupTex; f3 EyePosition FogColor; f4[200] PickupPositions;"
				+ " f ShadowRadius FogStart FogEnd"),
			// the Bloom* are drawn through SpriteBatch; SpriteTexture is only for their sampler (the code sets none)
			new("BloomExtract", "T SpriteTexture; f BloomThreshold", PixelOnly: true),
			new("BloomCombine", "T SpriteTexture; f BloomIntensity BaseIntensity BloomSaturation BaseSaturation;"
				+ " f4 BloomColour", PixelOnly: true),
			new("GaussianBlur", "T SpriteTexture; f[15] SampleWeights; f2[15] SampleOffsets", PixelOnly: true),
		};

		// LanmeLin's, in SyvoFenContent beside Content. PrimitiveRenderer picks Techniques[1] for untextured batches.
		static readonly Fx[] LanmeLin =
		{
			new("LineRenderer", "M World View Projection; f4 LineColour"),
			new("ParticleInstanceRenderer", "M View Projection; T ColTexture1 ColTexture2 MaskTexture GradientTexture;"
				+ " f DebugTestValue tex1NumCellsX tex1NumCellsY tex2NumCellsX tex2NumCellsY MaskTexNumCellsX"
				+ " MaskTexNumCellsY GradientNumCellsY"),
			new("SimplePolygon", "M World View Projection; T ParticleTexture"),
			new("PrimitiveRenderer", "M View Projection; T ParticleTexture;"
				+ " f AlphaBaseValue AlphaMultiplier ColourBaseValue ColourMultiplier", Techniques: 2),
		};

		record Param(string Kind, string Name, int Count)
		{
			public bool IsMatrix => Kind == "M";
			public bool IsTexture => Kind == "T";
			public int Columns => IsMatrix ? 4 : Kind == "f" ? 1 : Kind[1] - '0';
			public int Bytes => (IsMatrix ? 64 : 16) * Math.Max(1, Count);
		}

		public static void Write(string contentDir)
		{
			foreach (Fx fx in Game)
			{
				Write(Path.Combine(contentDir, fx.Name + ".xnb"), fx);
			}
			foreach (Fx fx in LanmeLin)
			{
				Write(Path.Combine(Program.SyvoFenDir(contentDir), fx.Name + ".xnb"), fx);
			}
		}

		static void Write(string path, Fx fx)
		{
			byte[] mgfx = Mgfx(fx);
			Xnb.Write(path, new[] { "Microsoft.Xna.Framework.Content.EffectReader" }, w =>
			{
				w.Write(mgfx.Length);
				w.Write(mgfx);
			});
		}

		static List<Param> Parse(string spec)
		{
			var list = new List<Param>();
			foreach (string group in spec.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				string[] words = group.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				string kind = words[0];
				int count = 0;
				int bracket = kind.IndexOf('[');
				if (bracket >= 0)
				{
					count = int.Parse(kind.Substring(bracket + 1, kind.Length - bracket - 2));
					kind = kind.Substring(0, bracket);
				}
				list.AddRange(words.Skip(1).Select(name => new Param(kind, name, count)));
			}
			return list;
		}

		static byte[] Mgfx(Fx fx)
		{
			List<Param> ps = Parse(fx.Params);
			List<Param> matrices = fx.PixelOnly ? new List<Param>() : ps.Where(p => p.IsMatrix && p.Count == 0).ToList();
			Param texture = ps.FirstOrDefault(p => p.IsTexture);
			Param colour = texture == null ? ps.FirstOrDefault(p => p.Kind == "f4" && p.Count == 0) : null;
			List<Param> instances = fx.Instanced ? ps.Where(p => p.Name is "Inst_Transforms" or "Inst_DirectLighting").ToList()
				: new List<Param>();

			var body = new MemoryStream();
			var w = new BinaryWriter(body, Encoding.UTF8);

			// constant buffers: the vertex shader's matrices (and instances), the pixel shader's colour
			var cbuffers = new List<(string Name, List<Param> Params)>();
			if (matrices.Count > 0)
			{
				cbuffers.Add(("vs_uniforms_vec4", matrices.Concat(instances).ToList()));
			}
			if (colour != null)
			{
				cbuffers.Add(("ps_uniforms_vec4", new List<Param> { colour }));
			}
			w.Write(cbuffers.Count);
			foreach (var cb in cbuffers)
			{
				w.Write(cb.Name);
				w.Write((short)cb.Params.Sum(p => p.Bytes));
				w.Write(cb.Params.Count);
				int offset = 0;
				foreach (Param p in cb.Params)
				{
					w.Write(ps.IndexOf(p));
					w.Write((ushort)offset);
					offset += p.Bytes;
				}
			}

			// shaders: the vertex shader (index 0) unless pixel-only, then the pixel shader
			w.Write(fx.PixelOnly ? 1 : 2);
			if (!fx.PixelOnly)
			{
				WriteShader(w, true, VertexShader(matrices.Count, instances.Count > 0 ? instances[0].Count : 0), -1,
					matrices.Count > 0 ? 0 : -1);
			}
			WriteShader(w, false, PixelShader(texture != null, colour != null, fx.Instanced), ps.IndexOf(texture),
				colour != null ? cbuffers.Count - 1 : -1);

			w.Write(ps.Count);
			foreach (Param p in ps)
			{
				WriteParam(w, p, p.Name);
			}

			w.Write(fx.Techniques);
			for (int t = 0; t < fx.Techniques; t++)
			{
				w.Write(fx.Name + (t == 0 ? "" : t.ToString()));
				w.Write(0);						// annotations
				w.Write(1);						// passes
				w.Write("P0");
				w.Write(0);
				w.Write(fx.PixelOnly ? -1 : 0);	// vertex shader
				w.Write(fx.PixelOnly ? 0 : 1);	// pixel shader
				w.Write(false);					// no blend, depth-stencil or rasterizer state
				w.Write(false);
				w.Write(false);
			}
			w.Write(Encoding.ASCII.GetBytes("MGFX"));
			w.Flush();

			byte[] bodyBytes = body.ToArray();
			var mgfx = new MemoryStream();
			var h = new BinaryWriter(mgfx);
			h.Write(Encoding.ASCII.GetBytes("MGFX"));
			h.Write((byte)10);					// version
			h.Write((byte)0);					// profile: OpenGL
			h.Write(Key(bodyBytes));			// effect key: effects are cached per device by it
			h.Write(bodyBytes);
			return mgfx.ToArray();
		}

		/// <summary>FNV-1a of the effect's body, which holds its technique's name, so each effect's key differs.</summary>
		static int Key(byte[] data)
		{
			uint hash = 2166136261;
			foreach (byte b in data)
			{
				hash = (hash ^ b) * 16777619;
			}
			return (int)hash;
		}

		/// <param name="texture">the parameter index of the texture sampled through ps_s0 (slot 0), or -1</param>
		/// <param name="cbuffer">the index of the shader's constant buffer, or -1</param>
		static void WriteShader(BinaryWriter w, bool isVertex, string glsl, int texture, int cbuffer)
		{
			w.Write(isVertex);
			byte[] code = Encoding.ASCII.GetBytes(glsl);
			w.Write(code.Length);
			w.Write(code);
			w.Write((byte)(texture < 0 ? 0 : 1));
			if (texture >= 0)
			{
				w.Write((byte)0);				// 2D
				w.Write((byte)0);				// texture slot
				w.Write((byte)0);				// sampler slot
				w.Write(false);					// no sampler state
				w.Write("ps_s0");
				w.Write((byte)texture);
			}
			w.Write((byte)(cbuffer < 0 ? 0 : 1));
			if (cbuffer >= 0)
			{
				w.Write((byte)cbuffer);
			}
			// vertex attributes: name, usage (Position, TextureCoordinate), usage index, location
			w.Write((byte)(isVertex ? 2 : 0));
			if (isVertex)
			{
				w.Write("vs_v0");
				w.Write((byte)0);
				w.Write((byte)0);
				w.Write((short)0);
				w.Write("vs_v1");
				w.Write((byte)2);
				w.Write((byte)0);
				w.Write((short)0);
			}
		}

		/// <summary>A parameter; an array's elements are parameters of the element's shape, as MonoGame reads them.</summary>
		static void WriteParam(BinaryWriter w, Param p, string name)
		{
			w.Write((byte)(p.IsTexture ? 3 : p.IsMatrix ? 2 : p.Kind == "f" ? 0 : 1));	// Object, Matrix, Scalar, Vector
			w.Write((byte)(p.IsTexture ? 7 : 3));										// Texture2D, Single
			w.Write(name);
			w.Write("");						// semantic
			w.Write(0);							// annotations
			w.Write((byte)(p.IsTexture ? 0 : p.IsMatrix ? 4 : 1));						// rows
			w.Write((byte)(p.IsTexture ? 0 : p.Columns));								// columns
			w.Write(p.Count);					// elements
			for (int i = 0; i < p.Count; i++)
			{
				WriteParam(w, p with { Count = 0 }, "");
			}
			w.Write(0);							// struct members
			if (p.Count == 0 && !p.IsTexture)
			{
				for (int i = 0; i < (p.IsMatrix ? 16 : p.Columns); i++)
				{
					w.Write(p.IsMatrix && i % 5 == 0 ? 1f : 0f);		// matrices start as identity
				}
			}
		}

		const string Precision = "#ifdef GL_ES\nprecision highp float;\nprecision mediump int;\n#endif\n";

		/// <summary>Transforms the position by each matrix in turn (MonoGame uploads them transposed: a row a column),
		/// after the instance's own transform when there are instances (their transforms, then their lights).</summary>
		static string VertexShader(int matrices, int instances = 0)
		{
			var s = new StringBuilder(Precision);
			if (matrices > 0)
			{
				s.Append($"uniform vec4 vs_uniforms_vec4[{matrices * 4 + instances * 5}];\n");
			}
			s.Append("uniform vec4 posFixup;\nattribute vec4 vs_v0;\nattribute vec4 vs_v1;\nvarying vec4 vTexCoord0;\n");
			s.Append(instances > 0 ? "varying vec4 vColor0;\n" : "");
			s.Append("void main()\n{\n\tvec4 p = vs_v0;\n");
			if (instances > 0)
			{
				string c = $"vs_uniforms_vec4[{matrices * 4} + i";
				s.Append("\tint i = int(vs_v1.x) * 4;\n");
				s.Append($"\tp = vec4(dot(p, {c}]), dot(p, {c} + 1]), dot(p, {c} + 2]), dot(p, {c} + 3]));\n");
				s.Append($"\tvColor0 = vs_uniforms_vec4[{matrices * 4 + instances * 4} + int(vs_v1.x)];\n");
			}
			for (int m = 0; m < matrices; m++)
			{
				string c = "vs_uniforms_vec4[" + m * 4;
				s.Append($"\tp = vec4(dot(p, {c}]), dot(p, {c} + 1]), dot(p, {c} + 2]), dot(p, {c} + 3]));\n");
			}
			s.Append("\tvTexCoord0 = vs_v1;\n\tgl_Position = p;\n");
			s.Append("\tgl_Position.y = gl_Position.y * posFixup.y;\n\tgl_Position.xy += posFixup.zw * gl_Position.ww;\n");
			s.Append("\tgl_Position.z = gl_Position.z * 2.0 - gl_Position.w;\n}\n");
			return s.ToString();
		}

		/// <summary>Samples ps_s0, or outputs the colour, or white; vTexCoord0 is also SpriteBatch's varying. Instanced:
		/// times the instance's light.</summary>
		static string PixelShader(bool texture, bool colour, bool instanced = false)
		{
			string decl = texture ? "uniform sampler2D ps_s0;\n" : colour ? "uniform vec4 ps_uniforms_vec4[1];\n" : "";
			string result = texture ? "texture2D(ps_s0, vTexCoord0.xy)" : colour ? "ps_uniforms_vec4[0]" : "vec4(1.0)";
			if (instanced)
			{
				decl += "varying vec4 vColor0;\n";
				result += " * vec4(vColor0.rgb, 1.0)";
			}
			return Precision + decl + "varying vec4 vTexCoord0;\nvoid main()\n{\n\tgl_FragColor = " + result + ";\n}\n";
		}
	}
}
