/*
 * Covers KoNullable, MultiLock, the singleton base, stepped progress and the bit unions. The
 * singleton test works on static state: GetOrConstruct makes or returns the single instance, and
 * KoSingletonUtility.Purge disposes and removes it.
 */
using System;
using Bellanor.Core;
using Xunit;

namespace Bellanor.Core.Tests
{
    /// <summary>
    /// Records disposal so the test can see that Purge reached Dispose; base.Dispose still has to
    /// run.
    /// </summary>
    public class GameSingleton : KoSingletonBase<GameSingleton>
    {
        public bool disposed;

        public override void Dispose()
        {
            disposed = true;
            base.Dispose();
        }
    }

    public class UtilityTests
    {
        [Fact]
        public void NullableKeepsValueAndHasValueThroughJson()
        {
            KoNullable<int> some = 5;
            KoNullable<int> none = (int?)null;

            // JSON round trips keep both the value and whether one was set.
            KoNullable<int> someBack = StoreTests.RoundTrip(some);
            KoNullable<int> noneBack = StoreTests.RoundTrip(none);

            Assert.Equal(5, someBack.Value);
            Assert.False(noneBack.HasValue);
            // Reading Value when empty throws InvalidOperationException; an empty one equals null
            // and a default KoNullable but not 0, casts to a null int?, and prints "null".
            Assert.Throws<InvalidOperationException>(() => none.Value);
            Assert.True(some.Equals(5) && none.Equals(null) && none.Equals(new KoNullable<int>()) && !none.Equals(0));
            Assert.Null((int?)none);
            Assert.Equal("null", none.ToString());
        }

        [Fact]
        public void MultiLockUnlocksWhenEverySourceAgrees()
        {
            var multiLock = new MultiLock();
            var menu = new NamedLock("menu");

            // Lock returns true only for a new source, so locking menu a second time gives false.
            Assert.True(multiLock.Lock(menu));
            Assert.False(multiLock.Lock(menu));
            Assert.True(multiLock.Lock("tutorial"));
            // A NamedLock is listed as [Lock:name], a string source as itself.
            Assert.Equal(new[] { "[Lock:menu]", "tutorial" }, multiLock.GetLockNames());
            // Unlock returns true only when the last source goes: removing menu leaves tutorial,
            // so it gives false, an unknown source also gives false, and unlocking tutorial then
            // frees the lock.
            Assert.False(multiLock.Unlock(menu));
            Assert.False(multiLock.Unlock("unknown"));
            Assert.True(multiLock.IsLocked);
            Assert.True(multiLock.Unlock("tutorial"));
            Assert.False(multiLock.IsLocked);
        }

        [Fact]
        public void SingletonRefusesASecondInstanceUntilPurged()
        {
            GameSingleton first = GameSingleton.GetOrConstruct();

            Assert.Same(first, GameSingleton.GetOrConstruct());
            // Calling the constructor while an instance exists throws, with the type's name in the
            // message.
            var error = Assert.Throws<SingletonAlreadyExistsException>(() => new GameSingleton());
            Assert.Contains(nameof(GameSingleton), error.Message);

            // Purge disposes the existing instance and removes it, so exists turns false and
            // GetOrConstruct makes a new one.
            KoSingletonUtility.Purge();

            Assert.True(first.disposed);
            Assert.False(GameSingleton.exists);
            Assert.NotSame(first, GameSingleton.GetOrConstruct());
            GameSingleton.Dump();
        }

        [Fact]
        public void SteppedProgressCombinesStepsAndClamps()
        {
            // (2 + 0.5) / 4 = 0.625; a step index past the total clamps to 1, and with totalSteps
            // unset the result is 0.
            Assert.Equal(0.625f, new KoSteppedProgress { currentStepIndex = 2, totalSteps = 4, currentStepProgress = 0.5f }.overallProgress);
            Assert.Equal(1f, new KoSteppedProgress { currentStepIndex = 9, totalSteps = 4 }.overallProgress);
            Assert.Equal(0f, new KoSteppedProgress { currentStepIndex = 2 }.overallProgress);
        }

        [Fact]
        public void DataUnionsShareTheirBits()
        {
            // The fields of each union share the same memory: 1f read as sint32 gives its bit
            // pattern 0x3f800000, and -1 read as uint64 is all ones, ulong.MaxValue.
            var union32 = new DataUnion32 { float32 = 1f };
            var union64 = new DataUnion64 { sint64 = -1 };

            Assert.Equal(0x3f800000, union32.sint32);
            Assert.Equal(ulong.MaxValue, union64.uint64);
            // Only the sint32 view appears in the JSON, as 1065353216, the same bits in decimal.
            Assert.Equal("{\"sint32\":1065353216}", KoTextTools.jsonSerializer.Serialize(union32, false));
            Assert.Equal(-1, KoTextTools.jsonSerializer.Deserialize<DataUnion64>("{\"sint64\":-1}").sint64);
        }
    }
}
