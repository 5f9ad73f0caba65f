using CDFoundationMix;
using GenericDatoMgd;


namespace vc.cppcli.modopts
{
    class ThisPointer
    {
    }
}
