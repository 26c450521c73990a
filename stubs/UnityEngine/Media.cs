// Stand-in for the Unity engine: sprites, animation, audio and UI components. Nothing is drawn or
// heard; each sound played is recorded so that host/ can show what was heard.
namespace UnityEngine
{
    /// <summary>A blank placeholder with a pixel size.</summary>
    public class Sprite : Object
    {
        public Rect rect;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, float> floats = new();
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    /// <summary>A blank placeholder with a name and a length in seconds.</summary>
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Not Unity's API: the name of every clip played, in order, for host/ to show.</summary>
        public static readonly List<string> heard = new();

        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true, bypassListenerEffects;
        float? startedAt;

        /// <summary>From Play until the clip's length has passed, or until Stop when looping.</summary>
        public bool isPlaying => startedAt is { } t && (loop || Time.unscaledTime - t < clip.length);

        public void Play()
        {
            startedAt = Time.unscaledTime;
            heard.Add(clip.name);
        }

        public void Stop() => startedAt = null;
    }

    public class AudioHighPassFilter : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public readonly ButtonClickedEvent onClick = new();

        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke() => calls.ForEach(call => call());
        }

        /// <summary>Not Unity's API: a pointer click. Nothing happens on a button that is not interactable,
        /// not active, or under a parent scaled to zero.</summary>
        public void Click()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.localScale.x == 0) return;
            if (interactable && gameObject.activeInHierarchy) onClick.Invoke();
        }
    }
}
