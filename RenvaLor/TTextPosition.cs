/*
 * Holds a word's layout in the text: spaces before and after it, plus flags for sentence end and
 * paragraph, with short XML element names; Clone copies all four fields.
 */
using System;
using System.Xml.Serialization;

namespace RenvaLor
{
    public class TTextPosition : ICloneable
    {
        [XmlElement(ElementName="sb")]
        public int spaces_before;
        [XmlElement(ElementName = "sa")]
        public int spaces_after;
        [XmlElement(ElementName = "se")]
        public bool sentence_end=false;
        public bool paragraph = false;

        public TTextPosition()
        {
        }

        public Object Clone()
        {
            TTextPosition o = new TTextPosition();
            o.spaces_after = spaces_after;
            o.spaces_before = spaces_before;
            o.sentence_end = sentence_end;
            o.paragraph = paragraph;
            return o;
        }
    }
}
