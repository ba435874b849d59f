/*
 * Pushes three names onto a stack at Start and prints them by walking its enumerator. It also
 * declares a second, global Test base class with a protected counter and two subclasses that
 * derive from that global class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SUIFW
{
    public class Test : MonoBehaviour
    {
        Stack<string> _StaArray = new Stack<string>();
        // Use this for initialization
        void Start()
        {
            Test2();
        }

        void Test1()
        {
        }

        void Test2()
        {
            _StaArray.Push("zhangsan");
            _StaArray.Push("lisi");
            _StaArray.Push("wangwu");
            // A Stack enumerates from the most recently pushed item, so this prints wangwu, lisi,
            // zhangsan.
            IEnumerator<string> a = _StaArray.GetEnumerator();
            while (a.MoveNext())
            {
                MonoBehaviour.print(a.Current);
            }
        }
    }
}

public class Test//父类
{
    protected int count;
    public Test() { }
}

public class Test1 : Test//子类
{
    public Test1() { }
}

public class Test2 : Test
{
    private void print()
    {
        count = 0;
    }

    public Test2() { }
}
