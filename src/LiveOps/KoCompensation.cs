namespace Bellanor.Core.LiveOps
{
    /// <summary>
    /// A compensation granted to a player; ClaimCompensationRequest names it by its guid.
    /// </summary>
    public struct KoCompensation
    {
        public uint guid;
    }
}
