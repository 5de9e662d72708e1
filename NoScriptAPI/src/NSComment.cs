/*
 * Holds a comment's text and UI info, read from an XML element's inner text and written back as a
 * CDATA child.
 */
using System.Xml;

namespace NoScriptAPI {
  public class NSComment {
    public string Comment = "";
    public NSUIInfo UIInfos = new NSUIInfo();

    /// <summary>
    /// Always returns true.
    /// </summary>
    internal bool FromXmlNode ( XmlElement p_Node, NSScript p_Owner ) {
      bool b_Return = true;

      this.UIInfos.FromParentXmlNode( p_Node );
      // InnerText joins all descendant text, so the CDATA section written by ToXmlNode reads back
      // as the plain string.
      this.Comment = p_Node.InnerText;

      return b_Return;
    }
    internal bool ToXmlNode ( XmlElement p_Node ) {
      bool b_Return = true;

      this.UIInfos.ToParentXmlNode( p_Node );
      XmlCDataSection x_CData = p_Node.OwnerDocument.CreateCDataSection( this.Comment );
      p_Node.AppendChild( x_CData );

      return b_Return;
    }
  }
}
