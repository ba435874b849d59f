using UnityEngine;

/// <summary>
/// Scales its effect by the content's scale.
/// </summary>
public class ParticleScaler : MonoBehaviour
{
    private Vector3 initScale;

    void Awake()
    {
        initScale = transform.localScale;
    }

    public void SetParticleScale(float scale)
    {
        transform.localScale = initScale * scale;
    }
}
