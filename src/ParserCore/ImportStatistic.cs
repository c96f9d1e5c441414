/*
 * Counts imported files per format. An enum names the known formats, and each member except None
 * has a ulong counter with a plain get/set property, 15 in all. Nothing here maps a format to its
 * counter or raises one; callers read and write the properties.
 */
namespace DalnoRel.Service.Parser.ParserCore
{
    public class ImportStatistic
    {
        /// <summary>
        /// None comes first, so it is the default value of an unset FileFormat field. The trailing
        /// comments give file extensions: .dat and .wfm each appear for two members, so an
        /// extension alone does not select one.
        /// </summary>
        public enum FileFormat
        {
            None,
            Ag14584ATraceData, // .dat
            AgDlogFile, // .dat
            AgBinFile, // .bin
            AgScopeFile, // .scp;.scopedata;.xhv
            AgXmlFile, // .xml
            CsvFile, // .csv 
            MwMatFile, // .mat
            NiHwsFile, // .hws
            NiLvmFile, // .lvm
            NiTdmsFile, // .tdms
            TekScopeWfmFile, // .wfm
            TekAwgWfmFile, // .awg;.wfm
            TekAwgPatFile, // .pat
            TekTfwFile, // .tfw
            WavFile // .wav
        }

        /// <summary>
        /// Counters start at 0 and follow the enum order after None.
        /// </summary>
        private ulong _Ag14584ATraceDataCount = 0;
        private ulong _AgDlogFileCount = 0;
        private ulong _AgBinFileCount = 0;
        private ulong _AgScopeFileCount = 0;
        private ulong _AgXmlFileCount = 0;
        private ulong _CsvFileCount = 0;
        private ulong _MwMatFileCount = 0;
        private ulong _NiHwsFileCount = 0;
        private ulong _NiLvmFileCount = 0;
        private ulong _NiTdmsFileCount = 0;
        private ulong _TekScopeWfmFileCount = 0;
        private ulong _TekAwgWfmFileCount = 0;
        private ulong _TekAwgPatFileCount = 0;
        private ulong _TekTfwFileCount = 0;
        private ulong _WavFileCount = 0;

        /// <summary>
        /// The setter accepts any value, so a caller can also set or reset a count directly.
        /// </summary>
        public ulong Ag14584ATraceDataCount 
        {
            get
            {
                return _Ag14584ATraceDataCount;
            }
            set
            {
                _Ag14584ATraceDataCount = value;
            }
        }
        public ulong AgDlogFileCount
        {
            get
            {
                return _AgDlogFileCount;
            }
            set
            {
                _AgDlogFileCount = value;
            }
        }
        public ulong AgBinFileCount 
        {
            get
            {
                return _AgBinFileCount;
            }
            set
            {
                _AgBinFileCount = value;
            }
        }
        public ulong AgScopeFileCount
        {
            get
            {
                return _AgScopeFileCount;
            }
            set
            {
                _AgScopeFileCount = value;
            }
        }
        public ulong AgXmlFileCount
        {
            get
            {
                return _AgXmlFileCount;
            }
            set
            {
                _AgXmlFileCount = value;
            }
        }
        public ulong CsvFileCount
        {
            get
            {
                return _CsvFileCount;
            }
            set
            {
                _CsvFileCount = value;
            }
        }
        public ulong MwMatFileCount
        {
            get
            {
                return _MwMatFileCount;
            }
            set
            {
                _MwMatFileCount = value;
            }
        }
        public ulong NiHwsFileCount
        {
            get
            {
                return _NiHwsFileCount;
            }
            set
            {
                _NiHwsFileCount = value;
            }
        }
        public ulong NiLvmFileCount
        {
            get
            {
                return _NiLvmFileCount;
            }
            set
            {
                _NiLvmFileCount = value;
            }
        }
        public ulong NiTdmsFileCount
        {
            get
            {
                return _NiTdmsFileCount;
            }
            set
            {
                _NiTdmsFileCount = value;
            }
        }
        public ulong TekScopeWfmFileCount
        {
            get
            {
                return _TekScopeWfmFileCount;
            }
            set
            {
                _TekScopeWfmFileCount = value;
            }
        }
        public ulong TekAwgWfmFileCount
        {
            get
            {
                return _TekAwgWfmFileCount;
            }
            set
            {
                _TekAwgWfmFileCount = value;
            }
        }
        public ulong TekAwgPatFileCount
        {
            get
            {
                return _TekAwgPatFileCount;
            }
            set
            {
                _TekAwgPatFileCount = value;
            }
        }
        public ulong TekTfwFileCount
        {
            get
            {
                return _TekTfwFileCount;
            }
            set
            {
                _TekTfwFileCount = value;
            }
        }
        /// <summary>
        /// WavFileCount ends the list, matching the last enum member.
        /// </summary>
        public ulong WavFileCount
        {
            get
            {
                return _WavFileCount;
            }
            set
            {
                _WavFileCount = value;
            }
        }
    }
}
