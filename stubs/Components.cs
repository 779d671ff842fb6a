// Stand-in for Unity's built-in components the game uses: Animator (clips with events from the
// prefab's data), AudioSource, Camera, Canvas, CanvasGroup, renderers and TextMesh.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    // clips: "KEY:LENGTH:EVENT@TIME,..." where KEY is a trigger (plays once) or "PARAM=VALUE" (loops
    // while the integer parameter has that value). Events reach the object's scripts by name.
    public class Animator : Behaviour, ITick
    {
        public string[] clips = new string[0];
        public float speed = 1;
        Dictionary<string, int> ints = new Dictionary<string, int>();
        string playing, looping;
        float t;

        public void SetInteger(string n, int v) { ints[n] = v; }
        public int GetInteger(string n) => ints.TryGetValue(n, out var v) ? v : 0;
        // A trigger plays its clip at once; one without a clip does nothing.
        public void SetTrigger(string n)
        {
            if (Clip(n) != null) { playing = n; t = 0; }
        }
        /// <summary>
        /// Triggers are never stored here, since SetTrigger starts its clip at once, so there is
        /// nothing to reset; in Unity a trigger stays set until a transition uses it or
        /// ResetTrigger clears it.
        /// </summary>
        public void ResetTrigger(string n) { }
        public string currentClip => playing ?? looping;

        string[] Clip(string key) => clips.Select(c => c.Split(':')).FirstOrDefault(c => c[0] == key);

        public void Tick()
        {
            if (!enabled) return;
            float dt = Time.deltaTime * speed;
            if (playing != null)
            {
                var c = Clip(playing);
                float len = float.Parse(c[1], CultureInfo.InvariantCulture);
                Fire(c, t, t + dt);
                t += dt;
                if (t >= len) { playing = null; t = 0; }
                return;
            }
            var loop = clips.Select(c => c.Split(':')).FirstOrDefault(c => c[0].Contains("=") && GetInteger(c[0].Split('=')[0]).ToString() == c[0].Split('=')[1]);
            if (loop?[0] != looping) { looping = loop?[0]; t = 0; }
            if (loop == null) return;
            float l = float.Parse(loop[1], CultureInfo.InvariantCulture);
            Fire(loop, t, t + dt);
            t += dt;
            if (t >= l) t -= l;
        }

        void Fire(string[] clip, float from, float to)
        {
            if (clip.Length < 3 || clip[2] == "") return;
            foreach (var e in clip[2].Split(','))
            {
                var p = e.Split('@');
                float at = float.Parse(p[1], CultureInfo.InvariantCulture);
                if (at > from && at <= to || from == 0 && at == 0) Engine.SendMessage(gameObject, p[0]);
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;
        public AudioClip lastOneShot;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { lastOneShot = c; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Engine.Objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = Screen.height / 2f / Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) * Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            float z = Math.Abs(l.z) < 1e-4f ? 1e-4f : l.z;
            return new Vector3(Screen.width / 2f + l.x / z * f, Screen.height / 2f + l.y / z * f, l.z);
        }
    }

    public class Canvas : Behaviour { }
    public class CanvasGroup : Component { public float alpha = 1; }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material instance;
        // As in Unity, reading material gives this renderer its own copy.
        public Material material
        {
            get => instance ??= sharedMaterial != null ? new Material(sharedMaterial) : new Material { name = "Default" };
            set { instance = value; sharedMaterial = value; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); }

    public enum TextAnchor { UpperLeft, MiddleCenter }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color = Color.white;
        public string text = "";
    }
}
