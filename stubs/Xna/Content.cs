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

        /// <summary>
        /// Reads .png, .spritefont, .wav or .wmv files straight from disk under the root, whereas
        /// XNA loads compiled .xnb assets.
        /// </summary>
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
            return (T)asset;
        }

        static object Read(Type type, string name, string path)
        {
            string ext = type == typeof(Texture2D) ? ".png" : type == typeof(SpriteFont) ? ".spritefont"
                : type == typeof(SoundEffect) ? ".wav" : ".wmv";
            path += ext;
            if (!File.Exists(path)) throw new ContentLoadException("Asset '" + name + "' not found: " + path);
            if (type == typeof(Texture2D)) using (var file = new Bitmap(path)) return new Texture2D(new Bitmap(file));
            if (type == typeof(SpriteFont)) return new SpriteFont(ReadFont(path));
            // No wave data is read here, unlike XNA's SoundEffect, which loads the sound itself.
            if (type == typeof(SoundEffect)) return new SoundEffect(name);
            return new Video();
        }

        // Reads FontName and Size of an XNA .spritefont description; XNA sizes are points at 96 dpi.
        static Font ReadFont(string path)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            float points = float.Parse(Element(doc, "Size"), CultureInfo.InvariantCulture);
            return new Font(Element(doc, "FontName"), points * 96 / 72, GraphicsUnit.Pixel);
        }

        static string Element(XmlDocument doc, string name)
        {
            return doc.GetElementsByTagName(name)[0].InnerText.Trim();
        }
    }
}
