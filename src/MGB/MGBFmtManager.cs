/*
 * Load fetches the JSON at url, then fetches each texture named in it from that url's folder, one
 * after another, into a name-keyed dictionary. The indexer reads that dictionary, and
 * GetFaceSetTex and GetClothMethod turn the i-th hair set or clothes entry into its textures
 * through it, so Load must have finished before either is called.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace MGB{
	/// <summary>
	/// Reads the character format: data.json (MGBChara) and every texture it names, loaded from the
	/// same folder and kept by name.
	/// </summary>
	public class MGBFmtManager{
		public class FaceSetTex{
			public Texture2D backHairTex, backHairMorphTex, frontHairTex, frontHairMorphTex;
		}

		public MGBChara chara;
		Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

		public Texture2D this[string texName]{
			get{
				Texture2D t;
				// A null or unknown name gives null rather than throwing.
				return texName != null && textures.TryGetValue(texName, out t) ? t : null;
			}
		}

		public IEnumerator Load(string url){
			WWW www = new WWW(url);
			yield return www;
			chara = JsonMapper.ToObject<MGBChara>(www.text);
			// For a url ending in a/b/data.json, folder is a/b/ with its slash; a url without any
			// slash gives an empty folder.
			string folder = url.Substring(0, url.LastIndexOf('/') + 1);
			foreach (string texName in TexNames()) {
				// Null or empty names and names already fetched, such as two entries sharing one
				// file, are skipped, so each file is loaded once.
				if (string.IsNullOrEmpty(texName) || textures.ContainsKey(texName))continue;
				WWW tex = new WWW(folder + texName);
				yield return tex;
				// A failed load is only logged, and its entry is still written.
				if (tex.error != null)Debug.LogError("MGB: " + tex.error);
				textures[texName] = tex.texture;
			}
		}

		IEnumerable<string> TexNames(){
			foreach (MGBClothes c in chara.clothes) {
				yield return c.frontTexName;
				yield return c.backTexName;
				yield return c.morphFrontTexName;
				yield return c.morphBackTexName;
				yield return c.widthMapTexName;
				yield return c.sideMapTexName;
			}
			foreach (FaceSet f in chara.hairSets) {
				yield return f.backHairTexName;
				yield return f.backHairMorphTexName;
				yield return f.frontHairTexName;
				yield return f.frontHairMorphTexName;
			}
			yield return chara.datail.faceTexName;
			yield return chara.datail.legsTexName;
			yield return chara.datail.handsTexName;
		}

		public FaceSetTex GetFaceSetTex(int i){
			FaceSet f = chara.hairSets[i];
			FaceSetTex t = new FaceSetTex();
			t.backHairTex = this[f.backHairTexName];
			t.backHairMorphTex = this[f.backHairMorphTexName];
			t.frontHairTex = this[f.frontHairTexName];
			t.frontHairMorphTex = this[f.frontHairMorphTexName];
			return t;
		}

		public MGBClothMethod GetClothMethod(int i, Material mat){
			MGBClothes c = chara.clothes[i];
			return new MGBClothMethod(c, this[c.frontTexName], this[c.backTexName], this[c.morphFrontTexName], this[c.morphBackTexName], this[c.widthMapTexName], this[c.sideMapTexName], mat);
		}
	}
}
