// Stand-in for Unity's rendering types: renderers, materials, camera, particles and text assets (nothing is drawn).

using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }

        public void Lerp(Material start, Material end, float t)
        {
            color = Color.Lerp(start.color, end.color, t);
        }
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        // Not copied by Instantiate, so a clone makes its own copy on first use.
        [System.NonSerialized]
        private Material instance;

        // Like Unity, the first read makes this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (instance == null || instance != sharedMaterial)
                {
                    instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    sharedMaterial = instance;
                }
                return instance;
            }
            set
            {
                instance = value;
                sharedMaterial = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        // Plain perspective projection; screen origin at bottom left, like Unity.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = ViewDirection(position);
            // In this stub the ray starts at the camera's position, whereas Unity starts it on the
            // near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = ViewDirection(position) * position.z;
            return transform.position + transform.rotation * local;
        }

        private Vector3 ViewDirection(Vector3 position)
        {
            float w = Screen.width;
            float h = Screen.height;
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (2f * position.x / w - 1f) * tanHalf * (w / h);
            float y = (2f * position.y / h - 1f) * tanHalf;
            return new Vector3(x, y, 1f);
        }
    }

    public class ParticleSystem : Component
    {
        private bool playing;
        private float startSizeValue = 1f;

        public bool isPlaying
        {
            get { return playing; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            // This stub only sets the flag. Unlike Unity, nothing is emitted and child systems are
            // not played. isPlaying also stays true until Stop, where Unity turns it false once a
            // non-looping system finishes.
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // Like Unity, a copy of the module still writes through to its particle system.
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startSize
            {
                get { return new MinMaxCurve(system.startSizeValue); }
                set { system.startSizeValue = value.constant; }
            }
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }
}
