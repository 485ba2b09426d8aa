using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The smallest animator controllers that do what the scripts wait for: menu buttons that slide
/// below the screen once fadeOut is set, and story frames that show when activated.
/// </summary>
sealed class MenuButtonSlide : RuntimeAnimatorController
{
    public override void Update(Animator animator)
    {
        var rt = (RectTransform)animator.transform;
        if (animator.GetBool("fadeOut") && rt.anchoredPosition.y > -1200)
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, Mathf.Clamp(rt.anchoredPosition.y - 5000 * Time.unscaledDeltaTime, -1200, 2000));
    }
}

sealed class FrameShow : RuntimeAnimatorController
{
    public override void Update(Animator animator)
    {
        if (!animator.GetBool("ActivateFrame")) return;
        animator.SetBool("ActivateFrame", false);
        foreach (var g in animator.GetComponentsInChildren<Graphic>()) g.color = Color.white;
    }
}
