/*
 * Describes one editable layout item and its child items, loads that tree from XML and writes it
 * back out as text. The Category and Description attributes group the public properties for a
 * property grid. Position holds the bounds; once SetOwner attaches a control, the X, Y, Width and
 * Height setters also move or resize that control, and setting Name refreshes it. Children and
 * ParentNode link the tree: LoadFromNode builds it recursively, GetXmlString writes the root as a
 * layout element with its children as item elements, and BringToFront or SendToBack reorder an
 * item among its siblings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Security;

namespace UIEdit
{
    public class ItemInfo
    {
        /// <summary>
        /// Only Visible and ForeColor get set here; the other auto-properties keep their type
        /// defaults, so the strings start null, the other colors start as Color.Empty and the
        /// counts start at zero.
        /// </summary>
        public ItemInfo()
        {
            Visible = true;
            ForeColor = Color.White;
        }

        /// <summary>
        /// Copies the owner's current bounds straight into Position instead of going through the X,
        /// Y, Width and Height setters, so the control is not touched here; after this call, edits
        /// made through those setters are pushed to the owner.
        /// </summary>
        internal void SetOwner(UIItem p_Owner)
        { 
            m_Owner = p_Owner;
            Position.X = p_Owner.Left;
            Position.Y = p_Owner.Top;
            Position.Width = p_Owner.Width;
            Position.Height = p_Owner.Height;
        }
        
        [Category("Attributes"), Description("Name")]
        public string Name
        {
            get { return m_Name; }
            // The owner is refreshed so a new name shows at once; the other text properties such
            // as Text or Tag0 do not trigger a refresh.
            set { m_Name = value; if (m_Owner != null) { m_Owner.Refresh(); } }
        }

        [Category("Attributes"), Description("Verb")]
        public string Verb { get; set; }

        [Category("Attributes"), Description("Index (taborder)")]
        public int Index { get; set; }

	    [Category("Attributes"), Description("Class")]
        public string Class { get; set; }

        /// <summary>
        /// Each bounds setter writes Position first and then the matching owner property, so the
        /// two stay in step while an owner is attached; without an owner only Position changes.
        /// </summary>
        [Category("Visual Layout"), Description("X")]
        public int X { get { return Position.X; } set { Position.X = value; if (m_Owner != null) { m_Owner.Left = value; } } }

        [Category("Visual Layout"), Description("Y")]
        public int Y { get { return Position.Y; } set { Position.Y = value; if (m_Owner != null) { m_Owner.Top = value; } } }

        [Category("Visual Layout"), Description("Width")]
        public int Width { get { return Position.Width; } set { Position.Width = value; if (m_Owner != null) { m_Owner.Width = value; } } }

        [Category("Visual Layout"), Description("Height")]
        public int Height { get { return Position.Height; } set { Position.Height = value; if (m_Owner != null) { m_Owner.Height = value; } } }

        [Category("Visual Layout"), Description("Caption")]
        public string Text { get; set; }

		[Category("Visual Layout"), Description("Alternate Caption")]
        public string AltText { get; set; }

        [Category("Visual Layout"), Description("Foreground color")]
        public Color ForeColor { get; set; }

		[Category("Visual Layout"), Description("Background color")]
        public Color BackColor { get; set; }

		[Category("Visual Layout"), Description("Alternative color")]
        public Color AltColor { get; set; }

		[Category("Visual Layout"), Description("Visible")]
        public bool Visible { get; set; }

		[Category("Visual Layout"), Description("Texture")]
        public string Texture { get; set; }

		[Category("Visual Layout"), Description("Defines how the texture should fit the item")]
        public StretchMode StretchMode { get; set; }

		[Category("Visual Layout"), Description("Alternate Texture")]
        public string AltTexture { get; set; }
		
		[Category("Animation"), Description("Number of items in a line of spritemap")]
        public int SpriteMapColumnsCount { get; set; }

		[Category("Animation"), Description("Number of items in a column of spritemap")]
        public int SpriteMapRowsCount { get; set; }

		[Category("Animation"), Description("Speed of the animation")]
        public int AnimSpeed { get; set; }
		
		[Category("Misc"), Description("User data 0")]
        public string Tag0 { get; set; }

		[Category("Misc"), Description("User data 1")]
        public string Tag1 { get; set; }

		[Category("Misc"), Description("User data 2")]
        public string Tag2 { get; set; }

		[Category("Misc"), Description("User data 3")]
        public string Tag3 { get; set; }

        /// <summary>
        /// Backing store for X, Y, Width and Height; it starts as all zeros and is filled either by
        /// SetOwner or by the position attribute on load.
        /// </summary>
        Rectangle Position = Rectangle.Empty;
    	/// <summary>
    	/// Starts as noname; Clear sets it to an empty string.
    	/// </summary>
    	private string m_Name = "noname";

        /// <summary>
        /// Order matters: BringToFront and SendToBack move an item within its parent's list, and
        /// GetXmlString writes the root's children in this order.
        /// </summary>
        public List<ItemInfo> Children = new List<ItemInfo>();
        /// <summary>
        /// Null until SetOwner runs, and every setter checks for null before touching it; children
        /// created while loading have no owner.
        /// </summary>
        internal Control m_Owner;
        /// <summary>
        /// Null marks the root: GetXmlString writes it as a layout element and the reorder methods
        /// leave it alone. LoadFromNode sets this on each child it creates.
        /// </summary>
        public ItemInfo ParentNode = null;


        /// <summary>
        /// Creates the target directory first so a path inside a new folder can be written;
        /// StreamWriter then replaces any existing file with the full text from GetXmlString.
        /// </summary>
        internal void SaveToFile(string p_Path)
        {
            FileInfo fInfo = new FileInfo(p_Path);
            fInfo.Directory.Create();
            TextWriter tr = new StreamWriter(p_Path);
            tr.Write(GetXmlString());
            tr.Close();
        }

        /// <summary>
        /// Any exception from reading, parsing or converting a value is caught and reported as
        /// false. Properties and children read before the failure stay on this item, and loaded
        /// children are appended to Children rather than replacing it.
        /// </summary>
        internal bool LoadFromFile(string p_Path)
        {
            XmlDocument layoutDoc = new XmlDocument();
            try
            {
                layoutDoc.Load(p_Path);
                LoadFromNode(layoutDoc.DocumentElement);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only attributes present on the element are applied, so a missing attribute leaves the
        /// current value in place.
        /// </summary>
        private void LoadFromNode(XmlElement p_Node)
        {
            if (p_Node.HasAttribute("name"))
            {
                Name = p_Node.GetAttribute("name");
            }

            if (p_Node.HasAttribute("verb"))
            {
                Verb = p_Node.GetAttribute("verb");
            }

            if (p_Node.HasAttribute("classname"))
            {
                Class = p_Node.GetAttribute("classname");
            }

            if (p_Node.HasAttribute("index"))
            {
                // int.Parse throws on text that is not a whole number, here and for the sprite map
                // and animation values; LoadFromFile turns that into a false result.
                Index = int.Parse(p_Node.GetAttribute("index"));
            }

            if (p_Node.HasAttribute("texture"))
            {
                Texture = p_Node.GetAttribute("texture");
            }

            if (p_Node.HasAttribute("alttexture"))
            {
                AltTexture = p_Node.GetAttribute("alttexture");
            }

            if (p_Node.HasAttribute("stretchmode"))
            {
                // Enum.Parse is case-sensitive here and accepts a member name or its number;
                // GetXmlString writes the member name, so a saved file reads back, while an
                // unknown name throws and fails the whole load.
                StretchMode = (StretchMode)Enum.Parse(typeof(StretchMode), p_Node.GetAttribute("stretchmode"));
            }

            if (p_Node.HasAttribute("forecolor"))
            {
                // The colors are read with TWHelper.ParseColor and written by GetXmlString with
                // TWHelper.ColorToStr.
                ForeColor = TWHelper.ParseColor(p_Node.GetAttribute("forecolor"));
            }

            if (p_Node.HasAttribute("backcolor"))
            {
                BackColor = TWHelper.ParseColor(p_Node.GetAttribute("backcolor"));
            }

            if (p_Node.HasAttribute("altcolor"))
            {
                AltColor = TWHelper.ParseColor(p_Node.GetAttribute("altcolor"));
            }

            if (p_Node.HasAttribute("spritemap_cols"))
            {
                SpriteMapColumnsCount = int.Parse(p_Node.GetAttribute("spritemap_cols"));
            }

            if (p_Node.HasAttribute("spritemap_rows"))
            {
                SpriteMapRowsCount = int.Parse(p_Node.GetAttribute("spritemap_rows"));
            }

            if (p_Node.HasAttribute("anim_speed"))
            {
                AnimSpeed = int.Parse(p_Node.GetAttribute("anim_speed"));
            }

            if (p_Node.HasAttribute("tag0"))
            {
                Tag0 = p_Node.GetAttribute("tag0");
            }

            if (p_Node.HasAttribute("tag1"))
            {
                Tag1 = p_Node.GetAttribute("tag1");
            }

            if (p_Node.HasAttribute("tag2"))
            {
                Tag2 = p_Node.GetAttribute("tag2");
            }

            if (p_Node.HasAttribute("tag3"))
            {
                Tag3 = p_Node.GetAttribute("tag3");
            }

            if (p_Node.HasAttribute("text"))
            {
                Text = p_Node.GetAttribute("text");
            }

            if (p_Node.HasAttribute("alttext"))
            {
                AltText = p_Node.GetAttribute("alttext");
            }

            if (p_Node.HasAttribute("visible"))
            {
                // Any value other than exactly false, including False or an empty string, leaves
                // the item visible; GetXmlString writes lowercase true or false, so a saved file
                // reads back the same.
                Visible = p_Node.GetAttribute("visible") != "false";
            }

            if (p_Node.HasAttribute("position"))
            {
                string posItemStr = p_Node.GetAttribute("position");
                // Splitting on commas and trimming each part matches the form GetXmlString writes.
                // Fewer than four parts leave the bounds untouched, and parts after the fourth are
                // ignored.
                string[] posStr = posItemStr.Split( ",".ToCharArray() );

                if (posStr.Length >= 4)
                {
                    // TryParse sets val to 0 when a part is not a number, so one bad part zeroes
                    // only its own field: 10, 20, abc, 40 gives X 10, Y 20, Width 0, Height 40.
                    // Assigning through the properties also moves or resizes an attached owner.
                    int val = 0;
                    int.TryParse( posStr[0].Trim(), out val );
                    X = val;
                    int.TryParse( posStr[1].Trim(), out val );
                    Y = val;
                    int.TryParse( posStr[2].Trim(), out val );
                    Width = val;
                    int.TryParse( posStr[3].Trim(), out val );
                    Height = val;
                }
            }

            // Each element child becomes a new ItemInfo that loads its own subtree before it is
            // linked and appended. The loop stops at the first child or sibling that is not an
            // element, because the as cast then yields null.
            for (XmlElement childNode = p_Node.FirstChild as XmlElement;
                            childNode != null; childNode = childNode.NextSibling as XmlElement)
            {
                ItemInfo childInfo = new ItemInfo();
                childInfo.LoadFromNode(childNode);
                childInfo.ParentNode = this;
                Children.Add(childInfo);
            }
        }

        /// <summary>
        /// Builds the markup by string concatenation with single-quoted attributes. Every property
        /// is written, even one still at its default, and each attribute written here is one that
        /// LoadFromNode reads back.
        /// </summary>
        public string GetXmlString()
        {
            string retVal = "";

            if (ParentNode == null)
            {
                retVal = "<layout ";
            }
            else
            {
                retVal = "<item ";                
            }
            // Text values are escaped, so a quote, ampersand or angle bracket in a name, text or
            // tag loads back as it was.
            retVal += "name='" + SecurityElement.Escape(Name) + "' ";
            retVal += "verb='" + SecurityElement.Escape(Verb) + "' ";
            retVal += "classname='" + SecurityElement.Escape(Class) + "' ";
            retVal += "index='" + Index.ToString() + "' ";            
            retVal += "texture='" + SecurityElement.Escape(Texture) + "' ";
            retVal += "alttexture='" + SecurityElement.Escape(AltTexture) + "' ";
            retVal += "stretchmode='" + StretchMode.ToString() + "' ";
            retVal += "tag0='" + SecurityElement.Escape(Tag0) + "' ";
            retVal += "tag1='" + SecurityElement.Escape(Tag1) + "' ";
            retVal += "tag2='" + SecurityElement.Escape(Tag2) + "' ";
            retVal += "tag3='" + SecurityElement.Escape(Tag3) + "' ";
            // Written as X, Y, Width, Height separated by a comma and a space, for example 10, 20,
            // 100, 30, which the loader splits and trims back into four values.
            retVal += "position='" + X.ToString() + ", " + Y.ToString() + ", " + Width.ToString() + ", " + Height.ToString() + "' ";
            retVal += "text='" + SecurityElement.Escape(Text) + "' ";
            retVal += "alttext='" + SecurityElement.Escape(AltText) + "' ";
            retVal += "visible='" + Visible.ToString().ToLower() + "' ";
            retVal += "forecolor='" + TWHelper.ColorToStr(ForeColor) + "' ";
            retVal += "backcolor='" + TWHelper.ColorToStr(BackColor) + "' ";
            retVal += "altcolor='" + TWHelper.ColorToStr(AltColor) + "' ";
            retVal += "spritemap_cols='" + SpriteMapColumnsCount.ToString() + "' ";
            retVal += "spritemap_rows='" + SpriteMapRowsCount.ToString() + "' ";
            retVal += "anim_speed='" + AnimSpeed.ToString() + "' ";

            // Only the root writes its Children, each on its own line after a tab; a non-root item
            // becomes a self-closing element with no children. A child whose ParentNode is null
            // would be written as a nested layout element instead.
            if (ParentNode == null)
            {
                retVal += ">\n";
                foreach (ItemInfo child in Children)
                {
                    retVal += "\t" + child.GetXmlString() + "\n";
                }
                retVal += "</layout>";
            }
            else
            {
                retVal += " />";
            }
            return retVal;
        }

        /// <summary>
        /// Removes the children and blanks the name, which also refreshes an attached owner. Every
        /// other property keeps its value, and the removed children keep their ParentNode link.
        /// </summary>
        public void Clear()
        {
            Children.Clear();
            Name = "";
        }

        /// <summary>
        /// Moves the item to the end of its parent's Children, so it comes last when the list is
        /// iterated or written; the root has no parent and is left alone.
        /// </summary>
        internal void BringToFront()
        {
            if (ParentNode != null)
            {
                ParentNode.Children.Remove( this );
                ParentNode.Children.Add( this );
            }
        }

        /// <summary>
        /// Moves the item to the start of its parent's Children; removing it before the insert
        /// keeps it from appearing twice.
        /// </summary>
        internal void SendToBack()
        {
            if (ParentNode != null)
            {
                ParentNode.Children.Remove( this );
                ParentNode.Children.Insert( 0, this );
            }
        }
    }
}
