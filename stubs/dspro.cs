// Stand-in for the interop types of the PCB design host's COM type library, which replace it on
// Windows. It holds only the members this library calls. Nothing implements it here: this machine
// has no COM, and Marshal.GetTypeFromCLSID returns null on Linux.
namespace dspro
{
    public interface Application
    {
        string GetFirstLibraryName(short libType);

        string GetNextLibraryName(short libType);

        string GetLastErrorString();
    }
}
