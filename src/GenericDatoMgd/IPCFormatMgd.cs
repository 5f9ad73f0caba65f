/*
 * Image export call; the tests show E57ManagerMgd implements it.
 */
namespace GenericDatoMgd
{
    public interface IPCFormatMgd
    {
        int GetImage(string source_filepath, string fileName, string destpath, int scanNum, int applymask, double[] rowCol);
    }
}
