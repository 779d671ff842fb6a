// Stand-ins for the plug-ins the game uses: DOTween (DG.Tweening: tweens that run over frames and
// call OnComplete at the end), TextMeshPro (TMPro: TextMeshPro and the abstract TMP_InputValidator)
// and GPU Instancer (a manager that keeps the registered instances; it renders nothing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutBack, InBack, InOutBack }
    public delegate void TweenCallback();

    public class Tweener
    {
        Component target;
        float duration, elapsed;
        /// <summary>
        /// With no SetEase a tween stays on Linear here, while DOTween's default ease is OutQuad.
        /// </summary>
        Ease ease;
        Action<float> apply;
        TweenCallback onComplete;

        internal static Tweener Run(Component target, float duration, Action<float> apply)
        {
            var t = new Tweener { target = target, duration = duration, apply = apply };
            Engine.tweens.Add(t.Tick);
            return t;
        }

        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener OnComplete(TweenCallback c) { onComplete = c; return this; }

        static float Eval(Ease e, float x)
        {
            const float s = 1.70158f;
            switch (e)
            {
                case Ease.OutBack: x -= 1; return x * x * ((s + 1) * x + s) + 1;
                case Ease.InBack: return x * x * ((s + 1) * x - s);
                // InOutBack joins InBack and OutBack with the same overshoot s; DOTween's
                // InOutBack scales the overshoot by 1.525, so its curve overshoots further.
                case Ease.InOutBack: return x < 0.5f ? Eval(Ease.InBack, x * 2) / 2 : 0.5f + Eval(Ease.OutBack, x * 2 - 1) / 2;
                default: return x;
            }
        }

        void Tick()
        {
            if (target == null) { Engine.tweens.Remove(Tick); return; }
            elapsed += Time.deltaTime;
            float x = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            apply(x >= 1 ? 1 : Eval(ease, x));
            if (x < 1) return;
            Engine.tweens.Remove(Tick);
            onComplete?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vec(Component c, Func<Vector3> get, Action<Vector3> set, Vector3 to, float d)
        {
            var from = get();
            return Tweener.Run(c, d, t => set(from + (to - from) * t));
        }

        public static Tweener DOMove(this Transform t, Vector3 to, float d) => Vec(t, () => t.position, v => t.position = v, to, d);
        public static Tweener DOScale(this Transform t, Vector3 to, float d) => Vec(t, () => t.localScale, v => t.localScale = v, to, d);
        public static Tweener DOScale(this Transform t, float to, float d) => t.DOScale(new Vector3(to, to, to), d);
        public static Tweener DOScaleX(this Transform t, float to, float d) => Vec(t, () => t.localScale, v => t.localScale = v, new Vector3(to, t.localScale.y, t.localScale.z), d);
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 to, float d) => Vec(t, () => t.anchoredPosition, v => t.anchoredPosition = v, to, d);
        public static Tweener DOFade(this CanvasGroup g, float to, float d)
        {
            float from = g.alpha;
            return Tweener.Run(g, d, x => g.alpha = from + (to - from) * x);
        }

        // Shakes around the start position and ends back on it.
        public static Tweener DOShakePosition(this Transform t, float d, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            var from = t.localPosition;
            return Tweener.Run(t, d, x =>
            {
                float k = x >= 1 ? 0 : (fadeOut ? 1 - x : 1);
                // vibrato, randomness and snapping are ignored: each frame picks a fresh random
                // offset inside the strength box, whereas DOTween uses vibrato and randomness to
                // shape the shake.
                t.localPosition = from + new Vector3(strength.x * UnityEngine.Random.Range(-1f, 1f), strength.y * UnityEngine.Random.Range(-1f, 1f), strength.z * UnityEngine.Random.Range(-1f, 1f)) * k;
            });
        }
        public static Tweener DOShakePosition(this Transform t, float d, float strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => t.DOShakePosition(d, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
    }
}

namespace TMPro
{
    public enum TextAlignmentOptions { Center }

    public class TextMeshPro : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public float fontSize = 36;
        public TextAlignmentOptions alignment;
    }

    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}

namespace GPUInstancer
{
    [Serializable]
    public class GPUInstancerPrefabPrototype
    {
        public bool addRuntimeHandlerScript;
    }

    public class GPUInstancerPrefab : MonoBehaviour
    {
        public GPUInstancerPrefabPrototype prefabPrototype;
    }

    public class GPUInstancerPrefabManager : MonoBehaviour
    {
        public List<GPUInstancerPrefab> instances = new List<GPUInstancerPrefab>();
    }

    public static class GPUInstancerAPI
    {
        public static void AddPrefabInstance(GPUInstancerPrefabManager manager, GPUInstancerPrefab prefab) { manager.instances.Add(prefab); }
        public static void RemovePrefabInstance(GPUInstancerPrefabManager manager, GPUInstancerPrefab prefab) { manager.instances.Remove(prefab); }
    }
}
