using DG.Tweening;
using UnityEngine;

/// <summary>
/// The heart on a like button: liked or not, with a small beat when it changes.
/// </summary>
public class LikeImage : MonoBehaviour
{
    public bool isLiked { get; private set; }

    public void setLiked(bool isLiked, bool anim)
    {
        this.isLiked = isLiked;
        if (anim)
        {
            transform.DOKill();
            transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            transform.DOScale(Vector3.one, 0.2f);
        }
    }
}
