/*
 * Checks the bus through one sequence. Two listeners of one type and one of another are added, and
 * two dispatches with a removal between them must give counts 1, 2 and 0. All three listeners are
 * removed before the assertion, so the static bus is left without them for later tests.
 */
using System;
using Xunit;

public class EventsBusV2Tests
{
    [Fact]
    public void DispatchReachesEachListenerOfItsTypeAndNoOtherNorARemovedOne()
    {
        int first = 0, second = 0, other = 0;
        Action<IndieOogledEvent> firstListener = e => first++;
        Action<IndieOogledEvent> secondListener = e => second++;
        Action<IndieCrappedEvent> otherListener = e => other++;
        EventsBusV2.AddEventListener(firstListener);
        EventsBusV2.AddEventListener(secondListener);
        EventsBusV2.AddEventListener(otherListener);
        EventsBusV2.DispatchEvent(new IndieOogledEvent());
        EventsBusV2.RemoveEventListener(firstListener);
        EventsBusV2.DispatchEvent(new IndieOogledEvent());
        EventsBusV2.RemoveEventListener(secondListener);
        EventsBusV2.RemoveEventListener(otherListener);
        Assert.Equal(new[] { 1, 2, 0 }, new[] { first, second, other });
    }
}
