// Stand-in for DinkToPdf.Contracts (DinkToPdf library): the converter, document and tools contracts.
using System.Collections.Generic;

namespace DinkToPdf.Contracts
{
    public interface IConverter
    {
        byte[] Convert(IDocument document);
    }

    public interface IDocument
    {
        GlobalSettings GlobalSettings { get; }

        List<ObjectSettings> Objects { get; }
    }

    public interface ITools
    {
        /// <summary>Runs the converter with the given arguments and returns what it printed to its error stream.</summary>
        string Run(IList<string> arguments);
    }
}
