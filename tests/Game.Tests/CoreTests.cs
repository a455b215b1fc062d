using System.Collections.Generic;
using MStateMachine;
using Xunit;

public class CoreTests
{
    class Rider { public List<string> log = new List<string>(); }

    class Step : State<Rider>
    {
        readonly string name;
        public Step(string name) { this.name = name; }
        public override void Enter(Rider r) { r.log.Add("enter " + name); }
        public override void Execute(Rider r) { r.log.Add("run " + name); }
        public override void Exit(Rider r) { r.log.Add("exit " + name); }
    }

    [Fact]
    public void StateMachineExitsThenEntersAndNullOnlyExits()
    {
        Rider rider = new Rider();
        StateMachine<Rider> machine = new StateMachine<Rider>();
        Step ski = new Step("ski"), air = new Step("air");
        machine.Init(rider, ski);
        Assert.Empty(rider.log);

        machine.ChangeState(air);
        Assert.Same(ski, machine.PreState);
        Assert.Same(air, machine.CurState);
        machine.Update();
        Assert.Equal(new[] { "exit ski", "enter air", "run air" }, rider.log);

        machine.ChangeState(null);
        Assert.Null(machine.CurState);
        machine.Update();
        Assert.Equal("exit air", rider.log[rider.log.Count - 1]);
    }

    class Coin : IPoolable
    {
        public int resets;
        public void IReset() { resets++; }
        public void IDestroy() { }
    }

    [Fact]
    public void ObjectPoolGrowsWhenEmptyAndResetsWhatIsFreed()
    {
        int made = 0;
        ObjectPool<Coin> pool = new ObjectPool<Coin>(2, 3);
        pool.newObjectDele = () => { made++; return new Coin(); };
        pool.Init();
        Assert.Equal(2, made);

        Coin a = pool.Obtain(), b = pool.Obtain(), c = pool.Obtain();
        Assert.Equal(5, made);
        Assert.NotSame(a, c);

        pool.Free(a);
        pool.Free(a);
        pool.Free(null);
        Assert.Equal(2, a.resets);
        pool.FreeAll();
        Assert.Equal(2, b.resets);
        pool.Obtain(); pool.Obtain(); pool.Obtain();
        Assert.Equal(5, made);
    }
}
