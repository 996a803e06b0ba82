// Stand-in for Mono.Xml.SecurityParser (inside Unity's mscorlib): reads XML with System.Xml into a System.Security.SecurityElement tree
// (.NET's SecurityElement.FromString no longer parses).
using System.Security;
using System.Xml.Linq;

namespace Mono.Xml
{
	public class SecurityParser
	{
		SecurityElement mRoot;

		public void LoadXml(string xml)
		{
			mRoot = Convert(XDocument.Parse(xml).Root);
		}

		public SecurityElement ToXml() { return mRoot; }

		static SecurityElement Convert(XElement x)
		{
			SecurityElement e = new SecurityElement(x.Name.LocalName);
			// Unlike Mono's parser, this drops prefixes and xmlns attributes.
			foreach (XAttribute a in x.Attributes())
				if (!a.IsNamespaceDeclaration) e.AddAttribute(a.Name.LocalName, SecurityElement.Escape(a.Value));
			if (x.HasElements) foreach (XElement c in x.Elements()) e.AddChild(Convert(c));
			else if (x.Value.Length > 0) e.Text = SecurityElement.Escape(x.Value);
			return e;
		}
	}
}
