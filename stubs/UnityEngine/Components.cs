// Stand-in for the Unity engine's built-in components: Camera, 2D trigger physics, sprites, Animator, audio,
// and the Social sign-in/leaderboard service (kept in memory).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// Screen size is fixed at 720 by 1280 pixels in this stub, unlike Unity, where pixelWidth,
        /// pixelHeight and aspect follow the camera's actual render target.
        /// </summary>
        internal const int PixelWidth = 720, PixelHeight = 1280;
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public int pixelWidth { get { return PixelWidth; } }
        public int pixelHeight { get { return PixelHeight; } }
        public float aspect { get { return PixelWidth / (float)PixelHeight; } }

        // The active, enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.cameras)
                {
                    if (!c.destroyed && c.enabledFlag && c.go.tag == "MainCamera" && c.go.activeInHierarchy) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// The projection ignores the camera's rotation and the orthographic flag and always maps
        /// as an unrotated orthographic view, unlike Unity, which projects through the real view
        /// and, for a perspective camera, through its field of view.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / (orthographicSize * aspect) * (PixelWidth / 2f) + PixelWidth / 2f,
                (w.y - c.y) / orthographicSize * (PixelHeight / 2f) + PixelHeight / 2f, w.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3((s.x - PixelWidth / 2f) / (PixelWidth / 2f) * (orthographicSize * aspect) + c.x,
                (s.y - PixelHeight / 2f) / (PixelHeight / 2f) * orthographicSize + c.y, c.z + s.z);
        }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            Camera s = (Camera)src;
            orthographic = s.orthographic; orthographicSize = s.orthographicSize;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset = Vector2.zero;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentTr)
                {
                    Rigidbody2D rb = t.go.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual float WorldRadius { get { return 0f; } }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            Collider2D s = (Collider2D)src;
            isTrigger = s.isTrigger; offset = s.offset;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            radius = ((CircleCollider2D)src).radius;
        }
    }

    /// <summary>
    /// Empty in this stub: the body only marks which colliders may report trigger contacts and has
    /// no velocity, gravity or motion, unlike Unity's Rigidbody2D, which the physics step moves.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
    }

    // Trigger contacts between circle colliders, checked each fixed step.
    public static class Physics2D
    {
        internal sealed class Contact { public Collider2D a, b; }
        internal static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        internal static void Step()
        {
            List<Collider2D> live = new List<Collider2D>();
            foreach (Collider2D c in Engine.colliders)
            {
                if (Live(c)) live.Add(c);
            }
            int n = live.Count;
            Vector3[] centre = new Vector3[n];
            float[] radius = new float[n];
            Rigidbody2D[] body = new Rigidbody2D[n];
            for (int i = 0; i < n; i++)
            {
                centre[i] = live[i].transform.TransformPoint(live[i].offset);
                radius[i] = live[i].WorldRadius;
                body[i] = live[i].attachedRigidbody;
            }
            HashSet<long> now = new HashSet<long>();
            List<Contact> enter = new List<Contact>(), stay = new List<Contact>(), exit = new List<Contact>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if (body[i] == null && body[j] == null) continue;
                    if (body[i] != null && (object)body[i] == body[j]) continue;
                    // Pairs where neither collider is a trigger are skipped, so this stub sends no
                    // collision messages and pushes nothing apart, unlike Unity, which reports and
                    // resolves solid collisions.
                    if (!live[i].isTrigger && !live[j].isTrigger) continue;
                    float dx = centre[i].x - centre[j].x, dy = centre[i].y - centre[j].y, r = radius[i] + radius[j];
                    // Overlap is tested as circles only, and any collider other than
                    // CircleCollider2D counts as a point of radius 0, unlike Unity, which uses
                    // each collider's real shape.
                    if (dx * dx + dy * dy > r * r) continue;
                    long key = Key(live[i], live[j]);
                    now.Add(key);
                    Contact c;
                    if (contacts.TryGetValue(key, out c)) stay.Add(c);
                    else
                    {
                        c = new Contact { a = live[i], b = live[j] };
                        contacts[key] = c;
                        enter.Add(c);
                    }
                }
            }
            foreach (KeyValuePair<long, Contact> kv in new List<KeyValuePair<long, Contact>>(contacts))
            {
                if (now.Contains(kv.Key)) continue;
                contacts.Remove(kv.Key);
                exit.Add(kv.Value);
            }
            foreach (Contact c in exit) SendPair(c, 2);
            foreach (Contact c in enter) SendPair(c, 0);
            foreach (Contact c in stay) SendPair(c, 1);
        }

        static bool Live(Collider2D c)
        {
            return !c.destroyed && c.enabledFlag && c.go.activeInHierarchy;
        }

        static long Key(Collider2D a, Collider2D b)
        {
            int x = Math.Min(a.id, b.id), y = Math.Max(a.id, b.id);
            return ((long)x << 32) | (uint)y;
        }

        static void SendPair(Contact c, int kind)
        {
            // Enter and Stay are dropped for a contact whose collider an earlier callback turned off.
            if (kind != 2 && !(Live(c.a) && Live(c.b))) return;
            Send(c.a, c.b, kind);
            Send(c.b, c.a, kind);
        }

        // To the behaviours on the collider's object and, if elsewhere, on its rigidbody's object.
        static void Send(Collider2D self, Collider2D other, int kind)
        {
            if (self.destroyed) return;
            Deliver(self.go, other, kind);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.go != self.go) Deliver(rb.go, other, kind);
        }

        static void Deliver(GameObject g, Collider2D other, int kind)
        {
            if (g.destroyed || !g.activeInHierarchy) return;
            foreach (Component comp in g.components.ToArray())
            {
                MonoBehaviour b = comp as MonoBehaviour;
                if (b == null || b.destroyed) continue;
                Messages m = b.Msgs;
                Engine.Call(b, kind == 0 ? m.triggerEnter : kind == 1 ? m.triggerStay : m.triggerExit, other, true);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            enabled = ((Renderer)src).enabled;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            SpriteRenderer s = (SpriteRenderer)src;
            sprite = (Sprite)map(s.sprite); color = s.color;
        }
    }

    public sealed class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
        /// <summary>
        /// Takes a name here, unlike Unity's Sprite.Create, which builds a sprite from a texture, a
        /// rectangle and a pivot.
        /// </summary>
        public static Sprite Create(string name) { return new Sprite(name); }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    // One clip per animator: its time runs from the last activation (or Play) in scaled seconds.
    public sealed class Animator : Behaviour
    {
        public float clipLength = 1f;
        double startTime;

        internal override void EngineEnable() { startTime = Engine.time; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.normalizedTime = (float)((Engine.time - startTime) / clipLength);
            return info;
        }

        /// <summary>
        /// The state name is ignored and only the single clip's time restarts, unlike Unity, which
        /// switches to the named state.
        /// </summary>
        public void Play(string stateName) { startTime = Engine.time; }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            clipLength = ((Animator)src).clipLength;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip(name, lengthSamples / (float)frequency);
        }
    }

    // No sound device: the source records the names of the clips it is asked to play.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public List<string> played = new List<string>();
        bool playing, paused;
        double startAt, pausedAt;

        /// <summary>
        /// Elapsed time ignores pitch, so a clip ends after its length at any pitch, unlike Unity,
        /// where pitch changes playback speed.
        /// </summary>
        double Elapsed { get { return (paused ? pausedAt : Engine.unscaledTime) - startAt; } }

        public bool isPlaying
        {
            get { return playing && !paused && (loop || clip == null || Elapsed < clip.length); }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startAt = Engine.unscaledTime;
            if (clip != null) played.Add(clip.name);
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause()
        {
            if (!playing || paused) return;
            paused = true;
            pausedAt = Engine.unscaledTime;
        }
        public void UnPause()
        {
            if (!paused) return;
            startAt += Engine.unscaledTime - pausedAt;
            paused = false;
        }
        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null) played.Add(oneShot.name);
        }

        internal override void EngineDisable() { Stop(); }

        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            base.CopyFrom(src, map);
            AudioSource s = (AudioSource)src;
            clip = (AudioClip)map(s.clip); volume = s.volume; pitch = s.pitch; mute = s.mute; loop = s.loop;
        }
    }

    // The sign-in and leaderboard service: signing in always succeeds, scores are kept in memory.
    public sealed class LocalUser
    {
        public bool authenticated { get; internal set; }
        public void Authenticate(Action<bool> callback)
        {
            // The callback runs before Authenticate returns, unlike Unity's Social API, where the
            // outcome depends on the platform's service and comes back later.
            authenticated = true;
            if (callback != null) callback(true);
        }
    }

    public static class Social
    {
        public static LocalUser localUser { get; private set; } = new LocalUser();
        public static readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok)
            {
                if (!Scores.ContainsKey(board)) Scores[board] = new List<long>();
                Scores[board].Add(score);
            }
            if (callback != null) callback(ok);
        }

        /// <summary>
        /// Prints the boards to the console, highest score first, instead of opening a platform
        /// leaderboard screen as Unity's Social does.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Leaderboard:");
            foreach (KeyValuePair<string, List<long>> kv in Scores)
            {
                List<long> s = new List<long>(kv.Value);
                s.Sort();
                s.Reverse();
                Console.WriteLine("  " + kv.Key + ": " + string.Join(", ", s));
            }
        }

        internal static void ResetScores()
        {
            Scores.Clear();
            localUser = new LocalUser();
        }
    }
}
