/*
 * Holds large numbers as a double mantissa times 1000 to the power unit, and formats them with
 * letter suffixes for display. Every arithmetic operator and every Parse ends in Validate, which
 * keeps the mantissa below 1000 and drops the cached display string.
 */
using UnityEngine;
using System;

[Serializable]
public struct Unit {

    /// <summary>
    /// Value and unit are the only serialized state; the private display cache has no
    /// SerializeField, so Unity does not save it.
    /// </summary>
    [SerializeField]private double value;
    // 유닛
    [SerializeField]private int unit;

	private bool isStringReady;
	/// <summary>
	/// Cached by ToUnitString; structs copy on assignment, so formatting a copy leaves the
	/// original's cache untouched.
	/// </summary>
	private string unitString;

    public static Unit zero
    {
        get
        {
            return new Unit () { value = 0, unit = 0, unitString = "0" };
        }
    }

    public static Unit one
    {
        get
        {
            return new Unit () { value = 1, unit = 0, unitString = "1" };
        }
    }

    public static Unit Pow(double arg, int n)
    {
        Unit t = Unit.one;
        Unit factor = Unit.Parse (arg);
        // Multiplies n times and normalizes at each step; an n of zero or less returns one, so
        // Pow(1.15, 2) is 1.3225.
        for (int idx = 0; idx < n; idx++) {
            t *= factor;
        }

        return t.Validate ();
    }

    public static Unit Parse(double arg)
    {
        Unit t = Unit.zero;
        t.value = arg;
        t.unit = 0;

        return t.Validate ();
    }

    public static Unit Parse(string arg)
    {
        string[] parts = arg.Split ('$');

        Unit t = new Unit ();
        // Reads the value$unit form written by StringData, so "13.7$1" means 13700. An unreadable
        // value becomes 0, while a bad unit part throws from int.Parse.
        double.TryParse (parts [0], out t.value);
        if (parts.Length > 1)
            t.unit = int.Parse (parts [1]);
        else
            t.unit = 0;

        return t.Validate ();
    }

    public string StringData()
    {
        return string.Format ("{0}${1}", this.value, this.unit);
    }

    public double ToRawValue() {
        return this.value * Math.Pow (1000, this.unit);
    }

    public string ToUnitString()
    {
		if (isStringReady) {
			return unitString;
		}

        // 단위가 있을 경우는 알파벳으로 소숫점 둘째짜리까지 표시함. a=1
        if (unit > 0)
        {
            int unitIndex = unit - 1;
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            // Suffixes count letters from a=1: unit 1 shows 13.70a, unit 26 shows z, unit 27 shows
            // aa. A letter computed as the backtick, one below a, is dropped.
            s.Append(value.ToString("n2"));

            char[] c = new char[3];

            if (unitIndex > 676)
                c[2] = (char)('`' + unitIndex / 676);
            if (unitIndex > 25)
                c[1] = (char)('`' + ((unitIndex % 676) / 26));
            c[0] = (char)('a' + (unitIndex % 26));

            if (c[2] >= 'a')
                s.Append(c[2]);
            if (c[1] >= 'a')
                s.Append(c[1]);
            s.Append(c[0]);

            this.unitString = s.ToString();
        }
        // 단위가 없는 경우는 소숫점 둘째짜리까지 표시함.
        else if (unit < 0)
        {
            // Negative units come from division or a parsed negative unit, and are shown as the
            // plain number.
            this.unitString = (value * Mathf.Pow(1000, unit)).ToString("n2");
        }
        // 단위도 없고 소숫점도 없이 표시
        else
        {
            this.unitString = value.ToString("n0");
        }
		isStringReady = true;

        return this.unitString;
    }

    public Unit Validate()
    {
        // Normalizes: 13700 becomes 13.7 with unit 1, and 0.5 with unit 2 becomes 500 with unit 1.
        // A negative mantissa below one in magnitude is not scaled up.
        while (Math.Abs(value) >= 1000)
        {
            value *= 0.001;
            unit++;
        }

        while (value < 1d && value > 0 && unit > 0)
        {
            value *= 1000;
            unit--;
        }

        // Zero has no unit, so it orders and displays as plain 0.
        if (value == 0)
            unit = 0;

		isStringReady = false;

		return this;
    }

    public bool isOverZero()
    {
        return value > 0;
    }

    public static Unit operator +(Unit a, Unit b)
    {
        // EXCEPTION. 0일 경우
        if (a.value == 0)
            return b;
        if (b.value == 0)
            return a;

        // 유닛 차이
        int diff = b.unit - a.unit;

        // Operands five or more units apart return the larger-unit one unchanged. Close ones are
        // merged: 2 plus 3 with unit 1 gives 3.002 with unit 1.
        if (Mathf.Abs (diff) >= 5)
            return diff < 0 ? a : b;

        // 오른쪽 유닛 높을 때
        if (diff > 0)
        {
            a.value += b.value * Mathf.Pow(1000, diff);
            return a.Validate();
        }

        // 왼쪽 유닛 높을 때, 같을 때
        b.value += a.value * Mathf.Pow(1000, -diff);
        return b.Validate();
    }

    public static Unit operator -(Unit a, Unit b)
    {
        // 유닛 차이
        int diff = b.unit - a.unit;

        // Far-apart operands return a, or b negated, unchanged; 5 with unit 1 minus 200 gives 4.8
        // with unit 1.
        if (Mathf.Abs (diff) >= 5) 
			return diff < 0 ? a : b * -1;

        // 오른쪽 유닛 높을 때
        if (diff > 0)
        {
            a.value = a.value - b.value * Mathf.Pow(1000, diff);
            return a.Validate();
        }

        // 왼쪽 유닛 높을 때, 같을 때
        b.value = a.value * Mathf.Pow(1000, -diff) - b.value;
        return b.Validate();
    }

    public static Unit operator *(Unit a, Unit b)
    {
        // Mantissas multiply and units add: 13.7 with unit 1 times 2 is 27.4 with unit 1.
        a.value = a.value * b.value;
        a.unit = a.unit + b.unit;
        return a.Validate();
    }

    public static Unit operator *(Unit a, double b)
    {
        a.value = a.value * b;
        return a.Validate();
    }

    public static Unit operator /(Unit a, Unit b)
    {
        a.value = a.value / b.value;
        a.unit = a.unit - b.unit;
        return a.Validate();
    }

    public static Unit operator /(Unit a, int b)
    {
        a.value = a.value / b;
        return a.Validate();
    }

    /// <summary>
    /// These order by unit first, so they depend on Validate's normalization; with different units,
    /// &lt;= and &gt;= compare the units alone.
    /// </summary>
    public static bool operator <(Unit a, Unit b)
    {
        if (a.unit == b.unit)
            return a.value < b.value;

        return a.unit < b.unit;
    }

    public static bool operator >(Unit a, Unit b)
    {
        if (a.unit == b.unit) 
			return a.value > b.value;

        return a.unit > b.unit;
    }

    public static bool operator <=(Unit a, Unit b)
    {
        if (a.unit == b.unit)
            return a.value <= b.value;

        return a.unit < b.unit;
    }

    public static bool operator >=(Unit a, Unit b)
    {
        if (a.unit == b.unit)
            return a.value >= b.value;

        return a.unit > b.unit;
    }
}
