// A pool of reusable objects made by a factory delegate; freed objects are reset and handed out again.
using System.Collections.Generic;

public interface IPoolable
{
	void IReset();
	void IDestroy();
}

public class ObjectPool<T> where T : class, IPoolable
{
	public delegate T NewObjDelegate();
	public NewObjDelegate newObjectDele;

	private int initSize;
	private int addSize;
	private List<T> freeObjs = new List<T>();
	private List<T> usedObjs = new List<T>();

	public ObjectPool(int initSize, int addSize)
	{
		this.initSize = initSize;
		this.addSize = addSize;
	}

	public void Init()
	{
		Add(initSize);
	}

	private void Add(int count)
	{
		for (int i = 0; i < count; i++)
		{
			T obj = newObjectDele();
			if (obj != null)
			{
				obj.IReset();
				freeObjs.Add(obj);
			}
		}
	}

	// Grows by addSize when empty; null only if the factory made nothing.
	public T Obtain()
	{
		if (freeObjs.Count == 0)
		{
			Add(addSize);
		}
		if (freeObjs.Count == 0)
		{
			return null;
		}
		T obj = freeObjs[freeObjs.Count - 1];
		freeObjs.RemoveAt(freeObjs.Count - 1);
		usedObjs.Add(obj);
		return obj;
	}

	// Null and objects not handed out (e.g. freed twice) are ignored.
	public void Free(T obj)
	{
		if (obj != null && usedObjs.Remove(obj))
		{
			obj.IReset();
			freeObjs.Add(obj);
		}
	}

	public void FreeAll()
	{
		foreach (T obj in usedObjs)
		{
			obj.IReset();
		}
		freeObjs.AddRange(usedObjs);
		usedObjs.Clear();
	}
}
