namespace CDFoundationMix
{
}
