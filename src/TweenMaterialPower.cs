/*
 * Tweens one float property of this renderer's material, _Power by default, from one value to
 * another under the UITweener driver.
 */
using UnityEngine;

public class TweenMaterialPower : UITweener
{
	Material mMaterial;
	public string mPropertyName = "_Power";
	[Range(0,2)]
	public float from = 1f;
	[Range(0,2)]
	public float to = 1f;

	
	public Material cachedMaterial
	{
		get
		{
			if (mMaterial == null)
			{
				Renderer rend = GetComponent<Renderer>();
				// Renderer.material gives this renderer its own material instance, so other
				// objects that share the material are not affected.
				if(rend != null)
					mMaterial = rend.material;
			}
			return mMaterial;
		}
	}

	public float value
	{
		get
		{
			return cachedMaterial.GetFloat(mPropertyName);
		}
		set
		{
			cachedMaterial.SetFloat(mPropertyName, value);
		}
	}

	/// <summary>
	/// Deprecated legacy functionality, kept for backwards compatibility with older projects.
	/// </summary>

	[System.Obsolete("Use 'value' instead")]
	public float power { get { return value; } set { this.value = value; } }

	/// <summary>
	/// Tween the value.
	/// </summary>
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
		// The blend is linear: with from 0, to 2 and factor 0.25 the property becomes 0 × 0.75 + 2
		// × 0.25 = 0.5.
		value = from * (1f - factor) + to * factor;
	}
	
	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	
	static public TweenMaterialPower Begin (GameObject go, float duration, float power)
	{
		TweenMaterialPower comp = UITweener.Begin<TweenMaterialPower>(go, duration);
		// The tween starts from the material's current value, not from the serialized from.
		comp.from = comp.value;
		comp.to = power;
		
		// A zero or negative duration jumps straight to the final value and disables the tweener.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
	
	[ContextMenu("Set 'From' to current value")]
	public override void SetStartToCurrentValue () { from = value; }
	
	[ContextMenu("Set 'To' to current value")]
	public override void SetEndToCurrentValue () { to = value; }
	
	[ContextMenu("Assume value of 'From'")]
	void SetCurrentValueToStart () { value = from; }
	
	[ContextMenu("Assume value of 'To'")]
	void SetCurrentValueToEnd () { value = to; }
}
