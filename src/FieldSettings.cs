/*
 * Compile-time tuning values for the 9 by 9 candy field: durations, delays and timeouts for
 * moving, matching, spawning and special-candy effects, plus speed, scale and offset factors and a
 * few counts. Because these are const, each place that reads them gets the value copied in, so an
 * edit takes effect only once the reading code is rebuilt.
 */
using UnityEngine;

/// <summary>
/// Candy field constants
/// </summary>
public static class FieldSettings
{
    // Field size 9 x 9
    public const int Width = 9;
    /// <summary>
    /// Both axes are 9, so the field holds 81 cells.
    /// </summary>
    public const int Height = 9;

    /// <summary>
    /// At 0.01 per step, the 0.2 cap below is reached after 20 steps.
    /// </summary>
    public const float BonusTimeFactorPerLoose = 0.01f;    // Повышает уровень требуемых очков, если уровень закончен подарком
    public const float MaxBonusTimeFactor = 0.2f;          // Максимальный коэффициент пенальти границы сложности уровня
    public const float StopTimeWhenViewFreezeSeconds = 1.2f; // После каждого хода, если сложилась комбинация, таймер таргета останавливается на указанное тут время
    /// <summary>
    /// Counted in frames, not seconds, so the real interval follows the frame rate: five frames
    /// last about 0.083 seconds at 60 frames per second.
    /// </summary>
    public const int CheckCombinationsTimeout = 5;          // CheckCombinatios вызывается раз в пять кадров
    public const float BonusWinTwistForSeconds = 5f;        // Сколько времени (секунд) компенсируем забариковыенные твисты при получении бонусных ходов
    public const float GlobalCandiesSpeedFactor = 0.6f;
    public const float OneCellMovingTime = 0.06f;
    public const float SwitchingCandiesTime = 0.18f;
    public const float SwitchCandiesDeltaScale = 0.5f;
    /// <summary>
    /// The literal 0.21000001f rounds to a different float than 0.21f, one step higher, so writing
    /// it as 0.21f would shift the value slightly; the same holds for 0.24000001f below.
    /// </summary>
    public const float AggregateCandiesTime = 0.21000001f;
    public const float RemoveCandiesTime = 0.09f;
    public const float SpawnCandiesTime = 0.3f;
    public const float FallCandiesDelay = 0.024f;
    public const float SpawnNewCandiesTimeout = 0.24000001f;
    public const float FallNewCandiesDelay = 0.09f;
    public const float CrossExplosionEffectTime = 0.5f;
    /// <summary>
    /// A fraction of a cell, so 0.4 means 40 percent.
    /// </summary>
    public const float CrossExplosionCellPercent = 0.4f;
    public const float CandiesBounceTime = 0.2f;
    public const float CandiesBounceDY = 0.09f;
    public const float RemoveCandiesOnRandomizingTime = 0.12f;
    public const float RandomizeCandyDelay = 0.01f;
    /// <summary>
    /// Zero, so this timeout adds no wait.
    /// </summary>
    public const float RandomizeSpawnCandiesTimeout = 0f;
    public const float CellsScoreDelay = 0.3f;
    public const float SpawnEndingSpecialCandiesTimeout = 0.18f;
    public const float TwistRemovingTimeout = 0.25f;
    public const float TwistRemovingDelay = 0.05f;
    public const float CrossTwistBlowTime = 0.4f;
    public const float CrossTwistRemovingDelay = 0.06f;
    public const float JockerSeriasRemoveDelay = 0.1f;
    public const float JockerRainbowAnimationTime = 0.2f;
    public const float JockerRainbowAnimationEndTimeout = 0.1f;
    public const float JockerRemoveTimeout = 0.25f;
    public const float JockerStartRainbowsTimeout = 0.25f;
    public const float MixerChangeCandyTimeout = 1.2f;
    public const float ManipulatorGrabAnimationTimeout = 0.5f;
    /// <summary>
    /// A speed rather than a duration: at 15 per second, a distance of 3 is covered in 0.2 seconds.
    /// </summary>
    public const float ManipulatorPerSecondMovingSpeed = 15f;
    public const float HintScale = 1.2f;
    public const float HintScaleTime = 0.45f;
    public const float StartMixingTimeout = 0.75f;
    public const float WrongGameTime = 5f;
    public const float TimeFromBonus = 5f;
    public const float BlinkBonusTimeBoosterOnTimeLeft = 15f;    // На какое количество секунд осталось времени блинкуем кнопку В начале уровня бонусы должны переблинковаться в тот момент, когда до конца осталось 15 секунд
    public const float BlinkBonusMovesBoosterOnMovesLeft = 5f;   // Не хватает движений (глобально)
    public const float SpecialCandiesRowActivationTimeout = 0.05f;
    public const float CrystalStrikeTimeout = 0.33f;
    public const float CrystalStrikeTime = 0.15f;
    public const float GumRemoveTimeout = 0.33f;
    public const float MudBaseStrikeTime = 0.3f;
    public const float MudStrikeRotationAngle = 360f;
    public const float MudStrikeStartScaleFactor = 0.3f;
    public const float MudStrikeEndScaleFactor = 0.5f;
    public const float CannonRotationSpeed = 0.35f;
    public const float CannonBaseStrikeTime = 0.04f;
    public const float CannonShellRotationAngle = 360f;
    public const float CannonStrikeTimeout = 0.6f;
    public const int OutOfFieldCellsCount = 15;

    public const float BombBlastStartTimeout = 0.3f;
    /// <summary>
    /// A count of moves, unlike the float timings around it.
    /// </summary>
    public const int BombReadyToDetonateMovesCount = 3;
    public const float BombBlastCandiesEffectInTime = 0.4f;
    public const float BombBlastCandiesEffectInMaxBonusTimeout = 1f;
    public const float BombBlastCandiesEffectOutTimeout = 3.2f;
    public const float BombBlastCandiesEffectOutTime = 0.5f;
    public const float BombBlastCandiesEffectOutMaxBonusTimeout = 0.15f;
    public const float BombBlastDeltaAngle = 29f;

    public const float BeadsBlastEffectMaxTimeout = 0.5f;
    /// <summary>
    /// Min 10 and Max 15 bound one range of blast movement, so the lower value has to stay at or
    /// below the upper.
    /// </summary>
    public const float MinBeadsBlastDeltaMoving = 10f;
    public const float MaxBeadsBlastDeltaMoving = 15f;
    public const float BeadsBlastEffectTime = 1f;

    public const float BeeDeltaAngle = 60f;
    public const float BeeBaseFlyTime = 0.2f;
    public const float BeeMinimumFlyTimeForRotations = 0.8f;
    public const int BeePathIntermediatePointsCount = 10;
    /// <summary>
    /// Only the Z offset is nonzero, so the attack point keeps the cell's X and Y and shifts by -2
    /// along Z.
    /// </summary>
    public const float BeeAttackCellXOffset = 0f;
    public const float BeeAttackCellYOffset = 0f;
    public const float BeeAttackCellZOffset = -2f;
    public const float BeeAttackTimeoutAfterAnimationStart = 0.5f;
    public const float BeeAttackExplosionEffectStartTimeout = 0.25f;
    public const float BeeAttackExplosionWaveStartTimeout = 0.4f;
    public const float ClamberFinishedMoveTime = 0.1f;
    public const int ClamberPathIntermediatePointsCount = 10;

}
