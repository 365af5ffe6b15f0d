// Stand-in for Android's resource system (aapt's compiled tables and the layout/menu inflaters):
// ids come from the app's generated Resource class (found by reflection, or set by the host), and
// layouts, menus and strings are read at run time from the XML files under AndroidHost.ResourcesDir
// (layout/*.xml, menu/*.xml, values/*.xml). Also the framework's own Android.Resource ids.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    /// <summary>The framework resources src/ names (android.R).</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }

        public static class Style
        {
            public const int ThemeDeviceDefaultLightNoActionBarFullscreen = 16974125;
        }
    }
}

namespace Android.App
{
    /// <summary>Names and ids of the app's resources, its strings, and the layout/menu inflaters.</summary>
    internal static class ResourceTable
    {
        private static readonly object _lock = new object();
        private static Dictionary<string, Dictionary<string, int>> _ids;
        private static Dictionary<int, string> _names;
        private static Dictionary<string, string> _strings;
        private static Dictionary<string, string> _aliases;
        private static int _nextSynthetic = 0x7f7f0000;

        public static void Reset()
        {
            lock (_lock)
            {
                _ids = null;
                _names = null;
                _strings = null;
            }
        }

        #region Resource class ***
        private static Type FindResourceClass()
        {
            if (AndroidHost.ResourceClass != null)
                return AndroidHost.ResourceClass;
            Assembly own = typeof(ResourceTable).Assembly;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm == own || asm.IsDynamic)
                    continue;
                foreach (Type t in TypesOf(asm))
                {
                    if (t.FullName != null && t.FullName.EndsWith(".Resource") && t.GetNestedType("Layout") != null)
                        return t;
                }
            }
            return null;
        }

        /// <summary>The types of an assembly that load.</summary>
        internal static Type[] TypesOf(Assembly asm)
        {
            try
            {
                return asm.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }

        private static void EnsureLoaded()
        {
            if (_ids != null)
                return;
            var ids = new Dictionary<string, Dictionary<string, int>>(StringComparer.OrdinalIgnoreCase);
            var names = new Dictionary<int, string>();
            Type app = FindResourceClass();
            foreach (Type root in new[] { typeof(Android.Resource), app })
            {
                if (root == null)
                    continue;
                foreach (Type kind in root.GetNestedTypes())
                {
                    if (!ids.TryGetValue(kind.Name, out var map))
                        ids[kind.Name] = map = new Dictionary<string, int>();
                    foreach (FieldInfo f in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (f.FieldType != typeof(int))
                            continue;
                        int value = (int)f.GetValue(null);
                        string name = root == app ? f.Name : "android:" + char.ToLowerInvariant(f.Name[0]) + f.Name.Substring(1);
                        map[name] = value;
                        if (!names.ContainsKey(value))
                            names[value] = name;
                    }
                }
            }
            _names = names;
            if (app != null)
                _ids = ids;   // keep retrying until the app's Resource class is loaded
            else
                Console.Error.WriteLine("ResourceTable: the app's Resource class was not found yet");
        }

        /// <summary>Id of a resource by kind ("Id", "Layout", "Drawable", "String", "Menu") and name.</summary>
        public static int IdOf(string kind, string name)
        {
            lock (_lock)
            {
                EnsureLoaded();
                if (_ids != null && _ids.TryGetValue(kind, out var map) && map.TryGetValue(name, out int id))
                    return id;
                if (_ids == null)
                    return 0;
                // A name the Resource class lacks still gets a stable id, so lookups and dumps work.
                if (!_ids.TryGetValue(kind, out map))
                    _ids[kind] = map = new Dictionary<string, int>();
                id = _nextSynthetic++;
                map[name] = id;
                _names[id] = name;
                return id;
            }
        }

        /// <summary>Name of a resource id (without kind), or the number when unknown.</summary>
        public static string NameOf(int id)
        {
            lock (_lock)
            {
                EnsureLoaded();
                return _names != null && _names.TryGetValue(id, out string name) ? name : id.ToString();
            }
        }

        public static bool TryNameOf(int id, out string name)
        {
            lock (_lock)
            {
                EnsureLoaded();
                name = null;
                return _names != null && _names.TryGetValue(id, out name);
            }
        }
        #endregion

        #region Strings ***
        public static string GetString(int id)
        {
            string name = NameOf(id);
            // An id with no string gives back its name (or its number) here, whereas Android's
            // Resources.getString throws Resources.NotFoundException.
            return GetStringByName(name) ?? name;
        }

        public static string GetStringByName(string name)
        {
            lock (_lock)
            {
                LoadValues();
                return _strings.TryGetValue(name, out string value) ? value : null;
            }
        }

        /// <summary>Reads values/*.xml: strings, and aliases (item type="layout" name="A">@layout/a).</summary>
        private static void LoadValues()
        {
            if (_strings != null)
                return;
            _strings = new Dictionary<string, string>();
            _aliases = new Dictionary<string, string>();
            string dir = Path.Combine(AndroidHost.ResourcesDir, "values");
            if (!Directory.Exists(dir))
                return;
            foreach (string file in Directory.GetFiles(dir, "*.xml"))
            {
                foreach (XElement e in XDocument.Load(file).Root.Elements())
                {
                    string name = (string)e.Attribute("name");
                    if (e.Name.LocalName == "string")
                        _strings[name] = Unescape(e.Value);
                    else if (e.Name.LocalName == "item" && e.Value.StartsWith("@"))
                        _aliases[name] = e.Value.Substring(e.Value.IndexOf('/') + 1);
                }
            }
        }

        /// <summary>The file name a resource id stands for (through an alias when it is one).</summary>
        private static string FileNameOf(int id)
        {
            string name = NameOf(id);
            lock (_lock)
            {
                LoadValues();
                return _aliases.TryGetValue(name, out string target) ? target : name;
            }
        }

        private static string Unescape(string text)
        {
            text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                text = text.Substring(1, text.Length - 2);
            return text.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
        }

        /// <summary>A text attribute: "@string/name" or a literal.</summary>
        public static string ResolveText(string value)
        {
            if (value != null && value.StartsWith("@string/"))
                return GetStringByName(value.Substring(8)) ?? value;
            return value == null ? null : Unescape(value);
        }

        /// <summary>"@+id/x", "@id/x", "@drawable/x" ... -> id (0 for anything else).</summary>
        public static int ResolveRef(string value)
        {
            if (string.IsNullOrEmpty(value) || value[0] != '@')
                return 0;
            string body = value.Substring(1).TrimStart('+');
            int slash = body.IndexOf('/');
            if (slash < 0)
                return 0;
            string kind = body.Substring(0, slash);
            string name = body.Substring(slash + 1);
            if (kind.StartsWith("android:"))
                return IdOf(char.ToUpperInvariant(kind[8]) + kind.Substring(9), "android:" + name);
            return IdOf(char.ToUpperInvariant(kind[0]) + kind.Substring(1), name);
        }
        #endregion

        #region Layout inflation ***
        private static readonly Dictionary<string, Type> _viewTypes = new Dictionary<string, Type>();

        private static XDocument LoadXml(string folder, int id)
        {
            string path = Path.Combine(AndroidHost.ResourcesDir, folder, FileNameOf(id) + ".xml");
            if (!File.Exists(path))
                throw new InvalidOperationException("Resource file not found: " + path);
            return XDocument.Load(path);
        }

        /// <summary>Builds the view tree of a layout resource.</summary>
        public static View InflateLayout(Context context, int layoutId)
        {
            return Build(context, LoadXml("layout", layoutId).Root);
        }

        private static View Build(Context context, XElement element)
        {
            string tag = element.Name.LocalName;
            // An include only gets the layout and id here; the include's layout_* attributes are
            // not copied onto the included root as Android does, and a merge root is built as a
            // view rather than merged into the parent.
            if (tag == "include")
            {
                View included = InflateLayout(context, ResolveRef(Attr(element, "layout")));
                int includeId = ResolveRef(Attr(element, "id"));
                if (includeId != 0)
                    included.Id = includeId;
                return included;
            }
            if (tag == "view")
                tag = Attr(element, "class") ?? tag;

            Type type = ResolveViewType(tag);
            View view;
            // A tag that names no known View type becomes a plain ViewGroup or View in this stub,
            // whereas Android's LayoutInflater throws an InflateException.
            if (type != null)
                view = (View)Activator.CreateInstance(type, context);
            else if (element.HasElements)
                view = new ViewGroup(context);
            else
                view = new View(context);

            foreach (XAttribute a in element.Attributes())
                view.XmlAttributes[a.Name.LocalName] = a.Value;
            view.ApplyXmlAttributes();

            if (view is ViewGroup group)
            {
                foreach (XElement child in element.Elements())
                    group.AddView(Build(context, child));
            }
            return view;
        }

        private static string Attr(XElement element, string localName)
        {
            return element.Attributes().FirstOrDefault(a => a.Name.LocalName == localName)?.Value;
        }

        private static Type ResolveViewType(string tag)
        {
            lock (_viewTypes)
            {
                if (_viewTypes.TryGetValue(tag, out Type cached))
                    return cached;
                var candidates = new List<string>();
                if (tag.Contains('.'))
                {
                    candidates.Add(tag);
                    candidates.Add(string.Join(".", tag.Split('.').Select(s => s.Length == 0 ? s : char.ToUpperInvariant(s[0]) + s.Substring(1))));
                }
                else
                {
                    candidates.Add("Android.Widget." + tag);
                    candidates.Add("Android.Views." + tag);
                    candidates.Add("Android.Webkit." + tag);
                }
                Type found = null;
                foreach (string name in candidates)
                {
                    foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type t = asm.IsDynamic ? null : asm.GetType(name);
                        if (t != null && typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(new[] { typeof(Context) }) != null)
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                        break;
                }
                _viewTypes[tag] = found;
                return found;
            }
        }
        #endregion

        #region Menus ***
        public static void InflateMenu(int menuId, MenuImpl menu)
        {
            XDocument doc = LoadXml("menu", menuId);
            // Every item anywhere in the file lands flat in one list here, so groups and submenus
            // are not kept as Android's MenuInflater keeps them.
            foreach (XElement item in doc.Root.Descendants().Where(e => e.Name.LocalName == "item"))
            {
                int id = ResolveRef(Attr(item, "id"));
                string title = ResolveText(Attr(item, "title")) ?? string.Empty;
                menu.Items.Add(new MenuItemImpl(id, title));
            }
        }
        #endregion
    }
}
