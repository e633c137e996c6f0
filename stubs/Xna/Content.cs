// Stand-in for the XNA Framework 3.1: a content manager reading plain files (png, spritefont, wav, wmv).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();
        public ContentManager(IServiceProvider serviceProvider) { }
        public string RootDirectory { get; set; } = "";

        public T Load<T>(string assetName)
        {
            string[] parts = assetName.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            string key = string.Join("/", parts);
            object asset;
            if (!loaded.TryGetValue(key, out asset))
            {
                string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory.Replace('\\', '/'));
                loaded[key] = asset = Read(typeof(T), assetName, Path.Combine(root, string.Join("/", parts)));
            }
            if (!(asset is T)) throw new ContentLoadException("Asset '" + assetName + "' is not a " + typeof(T).Name + ".");
            return (T)asset;
        }

        static object Read(Type type, string name, string path)
        {
            string ext = type == typeof(Texture2D) ? ".png" : type == typeof(SpriteFont) ? ".spritefont"
                : type == typeof(SoundEffect) ? ".wav" : type == typeof(Video) ? ".wmv" : null;
            if (ext == null) throw new ContentLoadException("Assets of type " + type.Name + " are not supported.");
            path += ext;
            if (!File.Exists(path)) throw new ContentLoadException("Asset '" + name + "' not found: " + path);
            if (type == typeof(Texture2D)) using (var file = new Bitmap(path)) return new Texture2D(new Bitmap(file));
            if (type == typeof(SpriteFont)) return new SpriteFont(ReadFont(path));
            if (type == typeof(SoundEffect)) return new SoundEffect(name);
            return new Video();
        }

        // Reads FontName, Size and Style of an XNA .spritefont description; XNA sizes are points at 96 dpi.
        static Font ReadFont(string path)
        {
            string family = "Arial", size = "12", style = "Regular";
            try
            {
                var doc = new XmlDocument();
                doc.Load(path);
                family = Element(doc, "FontName") ?? family;
                size = Element(doc, "Size") ?? size;
                style = Element(doc, "Style") ?? style;
            }
            catch (XmlException) { }
            float points;
            if (!float.TryParse(size, NumberStyles.Float, CultureInfo.InvariantCulture, out points) || points <= 0) points = 12;
            FontStyle fontStyle;
            if (!Enum.TryParse(style, true, out fontStyle)) fontStyle = FontStyle.Regular;
            try { return new Font(family, points * 96 / 72, fontStyle, GraphicsUnit.Pixel); }
            catch (ArgumentException) { return new Font(FontFamily.GenericSansSerif, points * 96 / 72, FontStyle.Regular, GraphicsUnit.Pixel); }
        }

        static string Element(XmlDocument doc, string name)
        {
            XmlNodeList nodes = doc.GetElementsByTagName(name);
            return nodes.Count > 0 ? nodes[0].InnerText.Trim() : null;
        }
    }
}
