/*
 * XmlSerializer model of a palette document. The root palette element holds a url element and
 * colorset elements. Each colorset has id and title attributes and holds color elements whose id,
 * nr, rgb, byte r/g/b and float r0/g0/b0 values are XML attributes.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType(AnonymousType = true)]
[XmlRootAttribute(Namespace = "", IsNullable = false)]
public class palette
{
    public string url { get; set; }

    [XmlElementAttribute("colorset")]
    public paletteColorset[] colorset { get; set; }
}

[XmlType(AnonymousType = true)]
public class paletteColorset
{
    [XmlElementAttribute("color")]
    public paletteColorsetColor[] color { get; set; }

    [XmlAttributeAttribute]
    public string id { get; set; }

    [XmlAttributeAttribute]
    public string title { get; set; }
}

[XmlType(AnonymousType = true)]
public class paletteColorsetColor
{
    /// <summary>
    /// Built from the float channels only, with alpha 1, so r0, g0 and b0 must already be in
    /// Unity's 0 to 1 range; as a read-only property it is not serialized.
    /// </summary>
    public Color Color
    {
        get
        {
            return new Color(this.r0, this.g0, this.b0);
        }
    }

    [XmlAttributeAttribute]
    public string id { get; set; }

    [XmlAttributeAttribute]
    public byte nr { get; set; }

    [XmlAttributeAttribute]
    public string rgb { get; set; }

    [XmlAttributeAttribute]
    public byte r { get; set; }

    [XmlAttributeAttribute]
    public byte g { get; set; }

    [XmlAttributeAttribute]
    public byte b { get; set; }

    [XmlAttributeAttribute]
    public float r0 { get; set; }

    [XmlAttributeAttribute]
    public float g0 { get; set; }

    [XmlAttributeAttribute]
    public float b0 { get; set; }
}
