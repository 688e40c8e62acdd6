/*
 * Combinable flags for tile flips and 90-degree rotation, held in bits 24 to 26 so the lower 24
 * bits stay free.
 */
using System;

[Flags]
public enum tk2dTileFlags
{
    None = 0x00000000,
    FlipX = 0x01000000,
    FlipY = 0x02000000,
    Rot90 = 0x04000000
}
