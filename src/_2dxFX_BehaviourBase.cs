/*
 * Replaces the material drawn by a sprite renderer or UI image with an effect material while the
 * component is enabled, and restores the earlier material on disable. The effect material is
 * sharedMaterial when set, otherwise a temporary one built from the subclass's shader and prepared
 * by SetupTempMaterial. renderMaterial sends reads and writes to whichever target m_renderType
 * selects.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class _2dxFX_BehaviourBase : MonoBehaviour
{
	[HideInInspector]
	public Image m_image;

	[HideInInspector]
	public SpriteRenderer m_spriteRenderer;

	[HideInInspector]
	public Material m_sharedMaterial;

	[HideInInspector]
	public Material m_defaultMaterial;

	[HideInInspector]
	public Material m_tempMaterial;

	[HideInInspector]
	public _2dxFX_RenderType m_renderType = _2dxFX_RenderType.UGUI_Image;

	[HideInInspector]
	public bool ActiveChange = true;

	public abstract string shader { get; }

	public Material sharedMaterial
	{
		get
		{
			return m_sharedMaterial;
		}
		set
		{
			m_sharedMaterial = value;
			// Any old temporary material is destroyed first; assigning null then builds a fresh
			// one.
			if (m_tempMaterial != null)
			{
				Object.DestroyImmediate(m_tempMaterial);
			}
			if (m_sharedMaterial ? true : false)
			{
				renderMaterial = m_sharedMaterial;
			}
			else
			{
				m_tempMaterial = new Material(Shader.Find(shader));
				SetupTempMaterial(m_tempMaterial);
				renderMaterial = m_tempMaterial;
			}
		}
	}

	protected Material renderMaterial
	{
		get
		{
			// Any render type besides these two throws.
			return m_renderType switch
			{
				_2dxFX_RenderType.SpriteRenderer => m_spriteRenderer.sharedMaterial, 
				_2dxFX_RenderType.UGUI_Image => m_image.material, 
				_ => throw new UnityException("m_renderType"), 
			};
		}
		set
		{
			switch (m_renderType)
			{
			case _2dxFX_RenderType.SpriteRenderer:
				m_spriteRenderer.sharedMaterial = value;
				break;
			case _2dxFX_RenderType.UGUI_Image:
				m_image.material = value;
				break;
			default:
				throw new UnityException("m_renderType");
			}
		}
	}

	protected virtual void OnEnable()
	{
		// Saved so OnDisable can put the original material back.
		m_defaultMaterial = renderMaterial;
		if (m_sharedMaterial ? true : false)
		{
			renderMaterial = m_sharedMaterial;
			return;
		}
		// The temporary material is kept across disable and enable cycles and is created only when
		// none exists.
		if (m_tempMaterial == null)
		{
			m_tempMaterial = new Material(Shader.Find(shader));
			SetupTempMaterial(m_tempMaterial);
		}
		renderMaterial = m_tempMaterial;
	}

	protected virtual void OnDisable()
	{
		renderMaterial = m_defaultMaterial;
		m_defaultMaterial = null;
	}

	protected virtual void OnDestroy()
	{
		if ((bool)m_tempMaterial)
		{
			Object.DestroyImmediate(m_tempMaterial);
		}
	}

	protected virtual void SetupTempMaterial(Material mat)
	{
	}

	/// <summary>
	/// Copies next into value and returns true only when they differ, so callers can react to
	/// changed properties alone.
	/// </summary>
	protected static bool PropertyChanged<T>(ref T value, ref T next) where T : struct
	{
		if (value.Equals(next))
		{
			return false;
		}
		value = next;
		return true;
	}

	protected static bool PropertyChanged(ref float value, ref float next)
	{
		// Near-equal floats count as unchanged.
		if (Mathf.Approximately(value, next))
		{
			return false;
		}
		value = next;
		return true;
	}
}
