// Stand-in for Unity's UI components (UnityEngine.UI): Graphic, Image, Text, Button, Slider,
// ScrollRect, InputField. They hold their values; nothing renders. Not Unity's code.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public void SetNativeSize() { }
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 40;
		public Font font;
		public TextAnchor alignment;
		/// <summary>The width the text would take: a half em a character.</summary>
		public float preferredWidth => (text ?? "").Length * fontSize * 0.5f;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class Slider : Selectable
	{
		public float value;
		public RectTransform fillRect;
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
		public bool horizontal = true;
		public bool inertia = true;
		public float elasticity = 0.1f;
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}
