// Stand-in for Unity's engine: Matrix4x4, as far as Transform's matrices need it (TRS, product, inverse, point transform).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33;

		float[,] Rows() { return new float[,] { { m00, m01, m02, m03 }, { m10, m11, m12, m13 }, { m20, m21, m22, m23 }, { m30, m31, m32, m33 } }; }
		static Matrix4x4 FromRows(float[,] r)
		{
			return new Matrix4x4
			{
				m00 = r[0, 0], m01 = r[0, 1], m02 = r[0, 2], m03 = r[0, 3], m10 = r[1, 0], m11 = r[1, 1], m12 = r[1, 2], m13 = r[1, 3],
				m20 = r[2, 0], m21 = r[2, 1], m22 = r[2, 2], m23 = r[2, 3], m30 = r[3, 0], m31 = r[3, 1], m32 = r[3, 2], m33 = r[3, 3]
			};
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 x = q * new Vector3(s.x, 0f, 0f), y = q * new Vector3(0f, s.y, 0f), z = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4 { m00 = x.x, m10 = x.y, m20 = x.z, m01 = y.x, m11 = y.y, m21 = y.z, m02 = z.x, m12 = z.y, m22 = z.z, m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f };
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[,] x = a.Rows(), y = b.Rows(), r = new float[4, 4];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++) r[i, j] += x[i, k] * y[k, j];
			return FromRows(r);
		}

		// Gauss-Jordan elimination; a singular matrix gives zero.
		public Matrix4x4 inverse
		{
			get
			{
				float[,] m = Rows();
				double[,] a = new double[4, 8];
				for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = m[i, j]; a[i, i + 4] = 1.0; }
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
					if (Math.Abs(a[p, c]) < 1e-12) return new Matrix4x4();
					for (int j = 0; j < 8; j++) { double t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; }
					double d = a[c, c];
					for (int j = 0; j < 8; j++) a[c, j] /= d;
					for (int r = 0; r < 4; r++)
					{
						if (r == c) continue;
						double f = a[r, c];
						for (int j = 0; j < 8; j++) a[r, j] -= f * a[c, j];
					}
				}
				float[,] res = new float[4, 4];
				for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) res[i, j] = (float)a[i, j + 4];
				return FromRows(res);
			}
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) { return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23); }
	}
}
