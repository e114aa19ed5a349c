/*
 * Loads a JPEG file's keywords once, when it is constructed, and writes edited keywords back on
 * Save. Both steps scan the marker segments between the start-of-image marker and the start of
 * scan. The constructor parses the first XMP segment into an XmlDocument, which Save later edits
 * and serializes again. Save rereads the file and splices one APP1 segment in place of the old XMP
 * segment, or after the leading APP0/APP1 segments. Every other byte is copied unchanged, and the
 * result goes through a temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace AITagMetadata
{
    /// <summary>
    /// Reads the keywords of a JPEG file from its XMP packet (APP1 "http://ns.adobe.com/xap/1.0/",
    /// dc:subject as an rdf:Bag) and writes them back. All other segments are kept as they are.
    /// </summary>
    public class JpegMetadataAdapter
    {
        /// <summary>
        /// Identifier that starts an XMP APP1 payload; its trailing NUL is part of the 29 bytes
        /// that are matched and skipped.
        /// </summary>
        private const string XmpHeader = "http://ns.adobe.com/xap/1.0/\0";
        private const string RdfNs = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private const string DcNs = "http://purl.org/dc/elements/1.1/";
        private const string XNs = "adobe:ns:meta/";

        private readonly string path;
        /// <summary>
        /// Parsed packet, or null when the file had none; Save edits this same document, so
        /// repeated saves build on it.
        /// </summary>
        private readonly XmlDocument xmp;

        /// <summary>
        /// Reads the file. Throws InvalidDataException when it is not a JPEG file.
        /// </summary>
        public JpegMetadataAdapter(string path)
        {
            this.path = path;
            byte[] data = File.ReadAllBytes(path);
            List<Segment> segments = ReadSegments(data);
            Segment xmpSegment = segments.FirstOrDefault(IsXmp);
            if (xmpSegment != null)
            {
                xmp = new XmlDocument();
                int headerLength = Encoding.ASCII.GetByteCount(XmpHeader);
                // The XML follows the 2 marker bytes, the 2 length bytes and the header, and
                // Length counts its own two bytes: a segment at 2 with Length 1000 gives XML from
                // 2+4+29 = 35 for 1000-2-29 = 969 bytes. Trimming removes NUL padding, whitespace
                // and a byte-order mark before parsing.
                xmp.LoadXml(Encoding.UTF8.GetString(data, xmpSegment.Start + 4 + headerLength, xmpSegment.Length - 2 - headerLength).Trim('\0', ' ', '\r', '\n', '\uFEFF'));
            }
            Metadata = new ImageMetadata(ReadKeywords(xmp));
        }

        public ImageMetadata Metadata { get; private set; }

        /// <summary>
        /// Writes the keywords into the file's XMP packet, creating the packet when the file has
        /// none. False when the file could not be written.
        /// </summary>
        public bool Save()
        {
            try
            {
                // Read again rather than kept from the constructor, so segments written since then
                // are carried over.
                byte[] data = File.ReadAllBytes(path);
                List<Segment> segments = ReadSegments(data);
                // When the file had no packet, a fresh one is built for this call only, because
                // the field stays null.
                XmlDocument document = xmp ?? NewPacket();
                WriteKeywords(document, Metadata.Keywords);

                byte[] packet = Encoding.UTF8.GetBytes(XmpHeader + document.OuterXml);
                // The two-byte length field counts itself, so the packet may hold at most 65533
                // bytes.
                if (packet.Length + 2 > 0xFFFF)
                {
                    return false;
                }

                // The new packet goes where the old one stood, or after the leading APP0/APP1
                // segments.
                Segment old = segments.FirstOrDefault(IsXmp);
                // Without an old packet, the insert point is the end of the last APP0/APP1 segment
                // in the run right after the start marker: an APP0 at 2 with Length 16 ends at
                // 2+2+16 = 20. With no such run, DefaultIfEmpty puts the insert point at 2, right
                // after the start marker.
                int insertAt = old != null ? old.Start : segments.TakeWhile(s => s.Marker == 0xE0 || s.Marker == 0xE1).Select(s => s.Start + 2 + s.Length).DefaultIfEmpty(2).Last();
                // Bytes of the old segment to drop, including its marker; zero when inserting.
                int skip = old != null ? 2 + old.Length : 0;

                string temp = path + ".tmp";
                using (var output = new FileStream(temp, FileMode.Create, FileAccess.Write))
                {
                    output.Write(data, 0, insertAt);
                    output.WriteByte(0xFF);
                    output.WriteByte(0xE1);
                    // Big-endian length that counts its own two bytes.
                    output.WriteByte((byte)((packet.Length + 2) >> 8));
                    output.WriteByte((byte)((packet.Length + 2) & 0xFF));
                    output.Write(packet, 0, packet.Length);
                    output.Write(data, insertAt + skip, data.Length - insertAt - skip);
                }
                // The original is overwritten only after the temporary file is complete.
                File.Copy(temp, path, true);
                File.Delete(temp);
                return true;
            }
            catch (Exception)
            {
                // Any I/O or XML failure returns false instead of throwing, including a file that
                // no longer reads as JPEG.
                return false;
            }
        }

        /// <summary>
        /// A marker segment found in the file buffer: Start is the offset of its 0xFF byte, and
        /// Length is the big-endian value after the marker, which includes the two length bytes.
        /// Data is the whole file, not the payload.
        /// </summary>
        private sealed class Segment
        {
            public byte Marker;
            public int Start;
            public int Length;
            public byte[] Data;
        }

        private static bool IsXmp(Segment segment)
        {
            byte[] header = Encoding.ASCII.GetBytes(XmpHeader);
            // The payload (Length - 2) must be long enough for the header before its first bytes,
            // just past the length field, are compared.
            return segment.Marker == 0xE1 && segment.Length - 2 >= header.Length
                && header.Select((b, i) => segment.Data[segment.Start + 4 + i] == b).All(x => x);
        }

        // Marker segments from the start of image to the start of scan.
        private static List<Segment> ReadSegments(byte[] data)
        {
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                throw new InvalidDataException("Not a JPEG file.");
            }
            var segments = new List<Segment>();
            int pos = 2;
            // The scan also ends without error when the next byte is not 0xFF or fewer than four
            // bytes remain.
            while (pos + 4 <= data.Length && data[pos] == 0xFF)
            {
                byte marker = data[pos + 1];
                // The start of scan and the end of image close the header area, and neither is
                // included.
                if (marker == 0xDA || marker == 0xD9)
                {
                    break;
                }
                int length = (data[pos + 2] << 8) | data[pos + 3];
                // A length below 2 can't even cover itself, and a segment running past the data
                // means a truncated file.
                if (length < 2 || pos + 2 + length > data.Length)
                {
                    throw new InvalidDataException("Broken JPEG segment.");
                }
                segments.Add(new Segment { Marker = marker, Start = pos, Length = length, Data = data });
                pos += 2 + length;
            }
            return segments;
        }

        private static XmlNamespaceManager Namespaces(XmlDocument document)
        {
            var manager = new XmlNamespaceManager(document.NameTable);
            manager.AddNamespace("rdf", RdfNs);
            manager.AddNamespace("dc", DcNs);
            return manager;
        }

        private static IEnumerable<string> ReadKeywords(XmlDocument document)
        {
            if (document == null)
            {
                return Enumerable.Empty<string>();
            }
            // Only items of a Bag under dc:subject count; ToList takes their texts at once.
            return document.SelectNodes("//dc:subject/rdf:Bag/rdf:li", Namespaces(document)).Cast<XmlNode>().Select(n => n.InnerText).ToList();
        }

        private static XmlDocument NewPacket()
        {
            var document = new XmlDocument();
            XmlElement meta = document.CreateElement("x", "xmpmeta", XNs);
            XmlElement rdf = document.CreateElement("rdf", "RDF", RdfNs);
            XmlElement description = document.CreateElement("rdf", "Description", RdfNs);
            // Sets rdf:about on the description, in the RDF namespace.
            description.SetAttribute("about", RdfNs, "");
            document.AppendChild(meta);
            meta.AppendChild(rdf);
            rdf.AppendChild(description);
            return document;
        }

        private static void WriteKeywords(XmlDocument document, IEnumerable<string> keywords)
        {
            XmlNamespaceManager ns = Namespaces(document);
            // The first dc:subject anywhere in the packet is reused; missing levels are created
            // beneath whatever part of the x:xmpmeta, rdf:RDF, rdf:Description chain already
            // exists.
            XmlNode subject = document.SelectSingleNode("//dc:subject", ns);
            if (subject == null)
            {
                XmlNode description = document.SelectSingleNode("//rdf:Description", ns);
                if (description == null)
                {
                    XmlNode rdf = document.SelectSingleNode("//rdf:RDF", ns) ?? document.DocumentElement.AppendChild(document.CreateElement("rdf", "RDF", RdfNs));
                    description = rdf.AppendChild(document.CreateElement("rdf", "Description", RdfNs));
                }
                subject = description.AppendChild(document.CreateElement("dc", "subject", DcNs));
            }
            // RemoveAll drops the old children and attributes, so any earlier Bag, Seq or Alt is
            // replaced by one Bag; keywords are written in order, duplicates included.
            subject.RemoveAll();
            XmlNode bag = subject.AppendChild(document.CreateElement("rdf", "Bag", RdfNs));
            foreach (string keyword in keywords)
            {
                bag.AppendChild(document.CreateElement("rdf", "li", RdfNs)).InnerText = keyword;
            }
        }
    }
}
