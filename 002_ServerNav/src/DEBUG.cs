/*
 * Writes an error message to standard output with Console.WriteLine.
 */
using System;
using UnityEngine;

namespace ServerNav
{
	public class DEBUG
	{
        public static void ERROR(string xx)
        {
            Console.WriteLine(xx);
        }
	}
}
