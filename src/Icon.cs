/*
 * XML shape of a favorite's icon: remote Url as attribute, local path as element text.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Telbeno.Zalsatia.ResearchBrowser
{
    public class Icon
    {
        [XmlAttribute]
        public String Url { get; set; }

        [XmlText]
        public String LocalFile { get; set; }
    }
}
