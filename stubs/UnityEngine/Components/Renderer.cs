// Stand-in for the Unity engine (UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, Material): plain, draws
// nothing; keeps materials (per-renderer copies once `material`/`materials` is read), visibility and blend shapes.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { }

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;

		[SerializeField] private Material[] m_Materials = new Material[0];
		private bool m_Instanced;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
		}

		// This renderer's own copy of its first material (made on first use).
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0) m_Materials = new Material[] { new Material { name = "Default-Material" } };
				MakeOwnCopies();
				return m_Materials[0];
			}
			set { SetFirst(value); }
		}

		// This renderer's own copies, in a new array each time.
		public Material[] materials
		{
			get
			{
				MakeOwnCopies();
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; m_Instanced = true; }
		}

		private void SetFirst(Material value)
		{
			if (m_Materials.Length == 0) m_Materials = new Material[1];
			else m_Materials = (Material[])m_Materials.Clone();
			m_Materials[0] = value;
		}

		private void MakeOwnCopies()
		{
			if (m_Instanced) return;
			var copies = new Material[m_Materials.Length];
			for (int i = 0; i < copies.Length; i++)
			{
				if (m_Materials[i] == null) continue;
				copies[i] = new Material(m_Materials[i]);
				copies[i].name = m_Materials[i].name + " (Instance)";
			}
			m_Materials = copies;
			m_Instanced = true;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		private Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();

		public void SetBlendShapeWeight(int index, float value) { m_BlendShapeWeights[index] = value; }

		public float GetBlendShapeWeight(int index)
		{
			float value;
			return m_BlendShapeWeights.TryGetValue(index, out value) ? value : 0f;
		}
	}
}
