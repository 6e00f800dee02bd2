namespace Devart.Data.Internal.PartnerService {
    [System.Serializable()]
    [System.Xml.Serialization.XmlType(Namespace="urn:partner.soap.sforce.com")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9037.0")]
    public enum StartsWith
    {
        
        Consonant,
        
        Vowel,
        
        Special,
    }
}
