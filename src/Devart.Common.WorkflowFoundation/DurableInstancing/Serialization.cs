using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.DurableInstancing;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Linq;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
  // Binary serialization of values and property bags (names kept as their expanded text), GZip compressed
  // when the store's encoding says so.
  public class DefaultObjectSerializer : IObjectSerializer
  {
    public Dictionary<XName, object> DeserializePropertyBag(byte[] bytes)
    {
      // Names are stored in XName.ToString form, such as "{urn:x}Name", which XName.Get parses
      // back.
      var bag = (Dictionary<string, object>)DeserializeValue(bytes);
      return bag.ToDictionary(pair => XName.Get(pair.Key), pair => pair.Value);
    }

    public object DeserializeValue(byte[] bytes)
    {
      using (Stream stream = Decode(new MemoryStream(bytes)))
        return new BinaryFormatter().Deserialize(stream);
    }

    public ArraySegment<byte> SerializePropertyBag(Dictionary<XName, object> value)
    {
      return SerializeValue(value.ToDictionary(pair => pair.Key.ToString(), pair => pair.Value));
    }

    public ArraySegment<byte> SerializeValue(object value)
    {
      var memory = new MemoryStream();
      // The encoder must be closed before ToArray. GZipStream writes its last block on dispose, so
      // reading earlier gives truncated data.
      using (Stream stream = Encode(memory))
        new BinaryFormatter().Serialize(stream, value);
      // ToArray still answers once the stream is closed.
      return new ArraySegment<byte>(memory.ToArray());
    }

    protected virtual Stream Encode(Stream stream)
    {
      return stream;
    }

    protected virtual Stream Decode(Stream stream)
    {
      return stream;
    }
  }

  public class GZipObjectSerializer : DefaultObjectSerializer
  {
    protected override Stream Encode(Stream stream)
    {
      return new GZipStream(stream, CompressionLevel.Fastest);
    }

    protected override Stream Decode(Stream stream)
    {
      // Data can only be read with the encoding it was written with; the option used to read must
      // match the one used to save.
      return new GZipStream(stream, CompressionMode.Decompress);
    }
  }

  public static class ObjectSerializerFactory
  {
    public static IObjectSerializer GetDefaultObjectSerializer()
    {
      return new DefaultObjectSerializer();
    }

    public static IObjectSerializer GetObjectSerializer(InstanceEncodingOption encodingOption)
    {
      // Any option other than GZip gives uncompressed data.
      return encodingOption == InstanceEncodingOption.GZip ? new GZipObjectSerializer() : new DefaultObjectSerializer();
    }
  }

  public static class SerializationUtilities
  {
    // Four buffers: primitive values, other values, and the same two for write-only values (stored, never
    // loaded back). An empty bag gives a segment without array, stored as NULL.
    public static ArraySegment<byte>[] SerializePropertyBag(IDictionary<XName, InstanceValue> properties, InstanceEncodingOption encodingOption)
    {
      var bags = new Dictionary<XName, object>[4];
      for (int i = 0; i < bags.Length; i++)
        bags[i] = new Dictionary<XName, object>();
      foreach (var pair in properties)
      {
        // Deleted values are left out, so the stored bags hold only live values.
        if (pair.Value.IsDeletedValue)
          continue;
        int index = IsPrimitive(pair.Value.Value) ? 0 : 1;
        if ((pair.Value.Options & InstanceValueOptions.WriteOnly) != 0)
          index += 2;
        bags[index].Add(pair.Key, pair.Value.Value);
      }
      IObjectSerializer serializer = ObjectSerializerFactory.GetObjectSerializer(encodingOption);
      return bags.Select(bag => bag.Count == 0 ? new ArraySegment<byte>() : serializer.SerializePropertyBag(bag)).ToArray();
    }

    public static Dictionary<XName, InstanceValue> DeserializePropertyBag(byte[] primitiveDataProperties, byte[] complexDataProperties, InstanceEncodingOption encodingOption)
    {
      var result = new Dictionary<XName, InstanceValue>();
      IObjectSerializer serializer = ObjectSerializerFactory.GetObjectSerializer(encodingOption);
      // Only the two loadable bags are read; a null array is skipped. If a name is in both, the
      // complex value wins because it is assigned last.
      foreach (byte[] bytes in new[] { primitiveDataProperties, complexDataProperties })
        if (bytes != null)
          foreach (var pair in serializer.DeserializePropertyBag(bytes))
            result[pair.Key] = new InstanceValue(pair.Value);
      return result;
    }

    // The whole metadata when the view holds all of it, else only this save's changes (a removed value as
    // DeletedMetadataValue), which a load replays over the last whole metadata.
    public static ArraySegment<byte> SerializeMetadataPropertyBag(System.Activities.DurableInstancing.SaveWorkflowCommand saveCommand,
      InstancePersistenceContext context, InstanceEncodingOption encodingOption)
    {
      var bag = new Dictionary<XName, object>();
      bool whole = context.InstanceView.InstanceMetadataConsistency == InstanceValueConsistency.None;
      if (whole)
        foreach (var pair in context.InstanceView.InstanceMetadata)
          if ((pair.Value.Options & InstanceValueOptions.WriteOnly) == 0)
            bag[pair.Key] = pair.Value.Value;
      // Changes are applied after the view, so a change overrides the view's value for the same
      // name.
      foreach (var pair in saveCommand.InstanceMetadataChanges)
      {
        if (pair.Value.IsDeletedValue)
        {
          if (whole)
            bag.Remove(pair.Key);
          else
            bag[pair.Key] = new DeletedMetadataValue();
        }
        else if ((pair.Value.Options & InstanceValueOptions.WriteOnly) == 0)
          bag[pair.Key] = pair.Value.Value;
      }
      // Nothing to store gives the segment without array.
      if (bag.Count == 0)
        return new ArraySegment<byte>();
      return ObjectSerializerFactory.GetObjectSerializer(encodingOption).SerializePropertyBag(bag);
    }

    public static Dictionary<XName, InstanceValue> DeserializeMetadataPropertyBag(byte[] serializedMetadataProperties, InstanceEncodingOption encodingOption)
    {
      var result = new Dictionary<XName, InstanceValue>();
      if (serializedMetadataProperties != null)
        foreach (var pair in ObjectSerializerFactory.GetObjectSerializer(encodingOption).DeserializePropertyBag(serializedMetadataProperties))
          result[pair.Key] = new InstanceValue(pair.Value);
      return result;
    }

    public static ArraySegment<byte> SerializeKeyMetadata(IDictionary<XName, InstanceValue> metadata, InstanceEncodingOption encodingOption)
    {
      // Only null or empty metadata gives the segment without array. Metadata holding only deleted
      // values still serializes an empty bag.
      if (metadata == null || metadata.Count == 0)
        return new ArraySegment<byte>();
      var bag = metadata.Where(pair => !pair.Value.IsDeletedValue).ToDictionary(pair => pair.Key, pair => pair.Value.Value);
      return ObjectSerializerFactory.GetObjectSerializer(encodingOption).SerializePropertyBag(bag);
    }

    public static Dictionary<XName, InstanceValue> DeserializeKeyMetadata(byte[] serializedKeyMetadata, InstanceEncodingOption encodingOption)
    {
      // Key metadata uses the same format as instance metadata.
      return DeserializeMetadataPropertyBag(serializedKeyMetadata, encodingOption);
    }

    // The definition identity the command carries (owner metadata or instance metadata changes) as XML, or
    // null when it carries none.
    public static string GetIdentityMetadataXml(InstancePersistenceCommand command)
    {
      IDictionary<XName, InstanceValue> metadata = null;
      if (command is System.Activities.DurableInstancing.CreateWorkflowOwnerWithIdentityCommand)
        metadata = ((System.Activities.DurableInstancing.CreateWorkflowOwnerWithIdentityCommand)command).InstanceOwnerMetadata;
      else if (command is System.Activities.DurableInstancing.SaveWorkflowCommand)
        metadata = ((System.Activities.DurableInstancing.SaveWorkflowCommand)command).InstanceMetadataChanges;
      InstanceValue identity;
      // A deleted or null identity is treated as absent.
      if (metadata == null || !metadata.TryGetValue(WorkflowNamespace.DefinitionIdentity, out identity) || identity.IsDeletedValue || identity.Value == null)
        return null;
      // Gives one unindented line such as
      // <IdentityMetadata><Identity>text</Identity></IdentityMetadata>, where the text comes from
      // the value's ToString.
      return new XElement("IdentityMetadata", new XElement("Identity", identity.Value.ToString())).ToString(SaveOptions.DisableFormatting);
    }

    private static bool IsPrimitive(object value)
    {
      // Null counts as primitive. Enums are not primitive types, so an enum value goes to the
      // complex bag.
      return value == null || value is string || value is Guid || value is DateTime || value is DateTimeOffset
        || value is TimeSpan || value is decimal || value is Uri || value is XName || value.GetType().IsPrimitive;
    }
  }

  // An instance key to associate, with its metadata serialized as the store keeps it.
  public class CorrelationKey
  {
    public CorrelationKey(Guid keyId, IDictionary<XName, InstanceValue> keyMetadata, InstanceEncodingOption encodingOption)
    {
      KeyId = keyId;
      // The metadata is serialized once, here, so later changes to the dictionary do not reach the
      // key.
      BinaryData = SerializationUtilities.SerializeKeyMetadata(keyMetadata, encodingOption);
    }

    public Guid KeyId { get; private set; }
    public ArraySegment<byte> BinaryData { get; private set; }

    public static List<CorrelationKey> BuildKeyList(IDictionary<Guid, IDictionary<XName, InstanceValue>> keys, InstanceEncodingOption encodingOption)
    {
      var result = new List<CorrelationKey>();
      // Null keys give an empty list.
      if (keys != null)
        foreach (var pair in keys)
          result.Add(new CorrelationKey(pair.Key, pair.Value, encodingOption));
      return result;
    }
  }
}
