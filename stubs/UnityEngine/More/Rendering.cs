// Stand-in for the Unity engine (UnityEngine: renderers, TextMesh, particle systems): only the members the game calls. Nothing is drawn; they keep the state the code sets and reads back.
namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Gives back what was set, whereas Unity's material getter returns an instance of the
        /// shared material.
        /// </summary>
        public Material material { get; set; }
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public partial class MeshRenderer : Renderer { }

    public partial class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
    }

    public partial class ParticleSystemRenderer : Renderer { }

    public partial class ParticleRenderer : Renderer { }

    public partial class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }

    public partial class ParticleEmitter : Component
    {
        /// <summary>
        /// Emits nothing, whereas in Unity each call emits particles.
        /// </summary>
        public void Emit() { }
    }

    public partial class EllipsoidParticleEmitter : ParticleEmitter
    {
        public float maxSize { get; set; }
    }

    public partial class ParticleSystem : Component
    {
        MinMaxGradient startColorValue = new MinMaxGradient(Color.white);
        MinMaxCurve rateValue = new MinMaxCurve(10f);
        public float startDelay { get; set; }
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule { ps = this };
        public EmissionModule emission => new EmissionModule { ps = this };
        /// <summary>
        /// isPlaying never turns false again here, whereas a Unity system stops playing once a
        /// non-looping run ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public partial struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.startColorValue; set => ps.startColorValue = value; }
        }

        public partial struct EmissionModule
        {
            internal ParticleSystem ps;
            public MinMaxCurve rate { get => ps.rateValue; set => ps.rateValue = value; }
        }

        public partial struct MinMaxGradient
        {
            public MinMaxGradient(Color color) => this.color = color;
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        public partial struct MinMaxCurve
        {
            public MinMaxCurve(float constant) => this.constant = constant;
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
