/*
 * Tests three separate pieces: the CFileParser tokenizer with its events and character reads, the
 * XML form of cUserOption, and the linked properties of BasicWaveForm. The file tests write a
 * temporary file, tokenize it inside a using block and delete it afterwards. The other two tests
 * build their objects directly and need no shared state.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DalnoRel.Service.Parser.ParserBasic;
using DalnoRel.Service.Parser.ParserCore;
using Xunit;

namespace DalnoRel.Service.Parser.Tests
{
    public class FileAndSettingsTests
    {
        [Fact]
        public void FileParserTokenizesLinesAndRaisesEvents()
        {
            string path = Path.GetTempFileName();
            // Ten characters, two line ends included, which is the size the open event must
            // report.
            File.WriteAllText(path, "a=12\nb$=c\n");
            List<string> tokens = new List<string>();
            long openSize = -1;
            int steps = 0;

            using (CFileParser parser = new CFileParser(path))
            {
                // The handler stores the size it is given; its return value is not checked by this
                // test.
                parser.m_EventOnParsingOpen += size => { openSize = size; return 0; };
                // The test expects three step events for this two-line file.
                parser.m_EventOnParsingStep += position => steps++;
                parser.Open();
                CToken token = new CToken();
                while (parser.GetNextToken(ref token))
                {
                    tokens.Add(token.TokenClass + ":" + token.Value);
                }
            }
            // Runs after the using block has disposed the parser, so the file is no longer held
            // open when it is deleted.
            File.Delete(path);

            Assert.Equal(10, openSize);
            Assert.Equal(3, steps);
            // "b$" comes back as a single Range token, so a '$' right after an identifier stays
            // part of it.
            Assert.Equal(new[] { "Ident:a", "Symbol:=", "Number:12", "Range:b$", "Symbol:=", "Ident:c" }, tokens);
        }

        [Fact]
        public void FileParserReadsCombinationsAndLineEnds()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "1<=2 a\nb\n\nc\n");
            List<string> tokens = new List<string>();

            using (CFileParser parser = new CFileParser(path))
            {
                parser.Open();
                // Registers "<" with type 1 and "<=" with type 2; the expected "Combination:2"
                // shows that the longer match "<=" is read whole.
                parser.AddCombinations(new System.ArraySegment<KeyValuePair<string, int>>(new[] { new KeyValuePair<string, int>("<", 1), new KeyValuePair<string, int>("<=", 2) }));
                parser.SetState(CBaseParser.ESTATE.NumbersPriority, true);
                CToken token = new CToken();
                for (int i = 0; i < 3; i++)
                {
                    parser.GetNextToken(ref token);
                    // Number tokens report type 12 here, so "1" and "2" both give "Number:12".
                    tokens.Add(token.TokenClass + ":" + token.TokenType);
                }
                // Skips the rest of the line (" a"), so the next token read is "b" from the
                // following line.
                parser.InforceGotoEndOfLine(ref token);
                parser.GetNextToken(ref token);
                tokens.Add(token.Value);

                bool notEscaped;
                // After "b", one NULL_CHAR comes before 'c', even though an empty line separates
                // them.
                Assert.Equal(CBaseParser.NULL_CHAR, parser.GetNextChar(out notEscaped));
                Assert.Equal('c', parser.GetNextChar(out notEscaped));
            }
            File.Delete(path);

            Assert.Equal(new[] { "Number:12", "Combination:2", "Number:12", "b" }, tokens);
        }

        [Fact]
        public void UserOptionSurvivesXmlRoundTrip()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(cUserOption));
            cUserOption option = new cUserOption { eField = cUserOption.FieldSeparators.Tab, iMedianFilterSize = 9 };
            StringWriter writer = new StringWriter();

            serializer.Serialize(writer, option);
            // The root element is named UserOption rather than after the class.
            Assert.Contains("<UserOption", writer.ToString());
            cUserOption read = (cUserOption)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal(cUserOption.FieldSeparators.Tab, read.eField);
            // eDecimal was never set, yet it reads back as Comma.
            Assert.Equal(cUserOption.DecimalSeparators.Comma, read.eDecimal);
            Assert.Equal(9, read.iMedianFilterSize);
        }

        [Fact]
        public void WaveformKeepsLinkedValues()
        {
            BasicWaveForm waveform = new BasicWaveForm();

            // Frequency and cycle time stay reciprocal: 50 Hz gives 1/50 = 0.02 s, and 0.5 s gives
            // 2 Hz.
            waveform.Frequency = 50;
            Assert.Equal(0.02, waveform.OneCycleTime, 12);
            waveform.OneCycleTime = 0.5;
            Assert.Equal(2, waveform.Frequency, 12);
            // Delta is in degrees and Phase in radians: 90 degrees reads as π/2.
            waveform.Delta = 90;
            Assert.Equal(System.Math.PI / 2, waveform.Phase, 12);
            // A Delta of 400 reads back as 90, and Duty is held between 0 and 100.
            waveform.Delta = 400;
            Assert.Equal(90, waveform.Delta);
            waveform.Duty = 150;
            Assert.Equal(100, waveform.Duty);
            waveform.Duty = -5;
            Assert.Equal(0, waveform.Duty);
        }
    }
}
