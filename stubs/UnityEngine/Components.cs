// Stand-in for Unity's built-in components: camera, 2D physics, sprites, audio and animator, with
// only the members the project and the host call. Nothing is drawn or played: sounds and the
// animator's triggers are recorded.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera centred on its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        float UnitsPerPixel => orthographicSize * 2 / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position +
            new Vector3((position.x - Screen.width / 2f) * UnitsPerPixel, (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / UnitsPerPixel + Screen.width / 2f, d.y / UnitsPerPixel + Screen.height / 2f, d.z);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D
    {
        /// <summary>The first active box, around its object's position and scaled by its scale, that holds the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point) => Engine.scene.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components).OfType<BoxCollider2D>().FirstOrDefault(c => c.enabled && !c.destroying &&
                System.Math.Abs(point.x - c.transform.position.x) <= c.size.x * c.transform.localScale.x / 2 &&
                System.Math.Abs(point.y - c.transform.position.y) <= c.size.y * c.transform.localScale.y / 2);
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Engine.Event("sound " + clip.name);
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public void SetTrigger(string name) => triggers.Add(name);
    }
}
