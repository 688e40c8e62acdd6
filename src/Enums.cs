/// <summary>
/// Enums for connection state, server region, authentication, matchmaking, logging, RPC targets and
/// what gets synchronized; the two byte-backed ones set explicit values.
/// </summary>
public enum CloudServerRegion
{
    EU,
    US,
    Asia,
    Japan
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication
}

/// <summary>
/// Backed by byte, so every member must fit in 0 to 255; None sits at 255, well away from the
/// providers numbered upward from 0.
/// </summary>
public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    None = 255
}

internal enum JoinType
{
    CreateGame,
    JoinGame,
    JoinRandomGame
}

public enum MatchmakingMode : byte
{
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2
}

public enum OnSerializeRigidBody
{
    OnlyVelocity,
    OnlyAngularVelocity,
    All
}

public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All
}

public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered
}

public enum ViewSynchronization
{
    Off,
    ReliableDeltaCompressed,
    Unreliable
}
