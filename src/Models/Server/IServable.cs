/*
 * Contract for servable content: MIME type, byte length and raw bytes.
 */
namespace Feeder.Models.Server
{
  interface IServable
  {
    string MimeType { get; }
    long Length { get; }
    byte[] Bytes { get; }
  }
}
