// Stand-in for UnityEngine's rendering types: Sprite, Camera, Canvas, SpriteRenderer,
// ParticleSystem, TextGenerator and GUILayout. Nothing is drawn; the state is kept for the
// game's code and for the host's screen listing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Missing art: a blank sprite that carries the name it was asked for.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 10f;

        /// <summary>
        /// Orthographic view centred on the camera, Screen.height covering 2 × orthographicSize.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            float unit = Screen.height / (2f * orthographicSize);
            Vector3 d = world - transform.position;
            return new Vector3(Screen.width / 2f + d.x * unit, Screen.height / 2f + d.y * unit, world.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool m_Playing;

        public bool isPlaying { get { return m_Playing; } }

        public void Play() { m_Playing = true; }
        public void Stop() { m_Playing = false; }
    }

    public struct TextGenerationSettings
    {
        public Vector2 generationExtents;
        public int fontSize;
        public float lineSpacing;
    }

    /// <summary>
    /// Lays text out on a fixed grid: a wide (CJK) character takes fontSize, others half of it;
    /// lines are fontSize × lineSpacing high and break at '\n' or at the width.
    /// </summary>
    public class TextGenerator
    {
        public int characterCountVisible { get; private set; }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            float width = settings.generationExtents.x;
            float lineHeight = settings.fontSize * (settings.lineSpacing <= 0 ? 1f : settings.lineSpacing);
            int lines = lineHeight <= 0 ? 0 : (int)(settings.generationExtents.y / lineHeight);
            int line = 1;
            float x = 0;
            int count = 0;
            if (lines < 1)
            {
                characterCountVisible = 0;
                return true;
            }
            foreach (char c in str)
            {
                float w = c >= 0x1100 ? settings.fontSize : settings.fontSize / 2f;
                if (c == '\n' || x + w > width)
                {
                    line++;
                    x = 0;
                    if (line > lines)
                    {
                        break;
                    }
                    if (c == '\n')
                    {
                        count++;
                        continue;
                    }
                }
                x += w;
                count++;
            }
            characterCountVisible = count;
            return true;
        }
    }

    public class GUILayoutOption
    {
    }

    /// <summary>
    /// Immediate-mode GUI: nothing is drawn, so no button is ever clicked.
    /// </summary>
    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
