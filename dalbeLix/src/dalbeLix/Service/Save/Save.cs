namespace dalbeLix.Service.Save
{
    // uc_sign names this namespace; nothing in it is used yet.
}
