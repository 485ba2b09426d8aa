using System.Linq;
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

/// <summary>
/// The boss's hook attacks: each hook trigger sends that side's hook (or both) down to the ship's
/// row and back over the strike clip, with the hook sound at the bottom.
/// </summary>
sealed class EvildroneHooks : RuntimeAnimatorController
{
    static readonly string[] triggers = { "hook_left_1", "hook_left_2", "hook_right_1", "hook_right_2", "hook_both_1", "hook_both_2" };
    readonly AnimationClip idle = new AnimationClip("evildrone_idle", 1f), strike = new AnimationClip("evildrone_hook", 2.5f);

    public override void Update(Animator animator)
    {
        var state = animator.parameters;
        foreach (var trigger in triggers)
            if (animator.GetBool(trigger))
            {
                animator.SetBool(trigger, false);
                state["hook"] = trigger;
                state["time"] = 0f;
            }
        if (!(state.TryGetValue("hook", out var value) && value is string hook)) return;
        float before = (float)state["time"], time = before + Time.deltaTime;
        state["time"] = time;
        float reach = Mathf.Sin(Mathf.PI * Mathf.Clamp(time / strike.length, 0, 1));
        foreach (var side in new[] { "left", "right" })
        {
            if (!hook.Contains("both") && !hook.Contains(side)) continue;
            var arm = animator.transform.children.FirstOrDefault(c => c.name == (side == "left" ? "HookLeft" : "HookRight"));
            if (arm == null) continue;
            string rest = "rest_" + side;
            if (!state.ContainsKey(rest)) state[rest] = arm.localPosition;
            var top = animator.transform.TransformPoint((Vector3)state[rest]);
            arm.position = new Vector3(top.x, top.y + (-Mathf.PI - top.y) * reach, top.z);
            if (before < strike.length / 2 && time >= strike.length / 2) arm.GetComponent<EvildroneHookSound>()?.PlayHookSound();
        }
        if (time >= strike.length) state.Remove("hook");
    }

    public override AnimationClip Clip(Animator animator) => animator.parameters.ContainsKey("hook") ? strike : idle;
}
