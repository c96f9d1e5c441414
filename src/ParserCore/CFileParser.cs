/*
 * Feeds the base parser from a text file, one line per call, and reports progress through two
 * events. Open creates the reader and announces the file size, and each ReadNextLine announces the
 * running position before it reads. Open has to be called before any line is read, and Dispose
 * closes the reader.
 */
using System;
using System.IO;
using DalnoRel.Service.Parser;

namespace DalnoRel.Service.Parser.ParserCore
{
    public delegate ulong EventOnParsingOpen(long fileSize);
    public delegate void EventOnParsingStep(long readPosition);

    public class CFileParser : CBaseParser, IDisposable
    {
        private string m_sFileName;
        private StreamReader m_Stream;

        private long m_CurrPosition;

        public event EventOnParsingOpen m_EventOnParsingOpen;
        public event EventOnParsingStep m_EventOnParsingStep;

        public CFileParser(string FileName)
        {
            m_sFileName = FileName;
        }

        public virtual void Open()
        {
            m_Stream = new StreamReader(m_sFileName);
            FileInfo fileInfo = new FileInfo(m_sFileName);

            if (fileInfo.Exists == true)
            {
                long fileSize = fileInfo.Length;

                m_CurrPosition = 0;

                if (m_EventOnParsingOpen != null)
                {
                    m_EventOnParsingOpen(fileSize);
                }
            }
        }

        protected override bool ReadNextLine()
        {
            if (m_EventOnParsingStep != null)
            {
                m_EventOnParsingStep(m_CurrPosition);
            }
            m_sCurrLine = m_Stream.ReadLine();
            if (m_sCurrLine != null)
            {
                m_nLineNumber++;
                m_nReadPos = 0;
                // The position counts characters, not bytes, plus two per line. It therefore
                // tracks the announced file size only for single-byte text with two-character line
                // ends.
                m_CurrPosition += m_sCurrLine.Length + 2; // Including to CRLF chars!

                return (true);
            }

            // At the end of the file, the base is told that parsing is over before false is
            // returned.
            EndOfParsingReport();

            return (false);
        }

        public void Dispose()
        {
            m_Stream.Dispose();
        }
    }
}
