/*
 * Streaming moving average. A ring buffer of the last windowSize inputs and a running sum let each
 * Filter call return the window mean without re-adding the buffer. Until the buffer fills, the
 * divisor is the count seen so far, so early outputs average fewer values. State persists across
 * calls, so each stream needs its own instance.
 */
using System;

namespace Hyperspectral.Tools
{
    public class SlidingFilter
    {
        private readonly int _windowSize; // 滑动窗口大小
        private readonly float[] _windowBuffer; // 滑动窗口存储
        private int _currentIndex; // 当前窗口位置
        private int _filledCount; // 当前窗口中已填充的元素个数
        private float _sum; // 当前窗口总和

        // 构造函数
        public SlidingFilter(int windowSize)
        {
            if (windowSize <= 0)
                throw new ArgumentException("Window size must be a positive integer.", nameof(windowSize));

            _windowSize = windowSize;
            _windowBuffer = new float[windowSize];
            _currentIndex = 0;
            _filledCount = 0;
            _sum = 0;
        }

        // 更新滤波器并返回平滑值
        public float Filter(float inputValue)
        {
            // NaN or infinity is rejected because, once added to the running sum, it would remain
            // there after leaving the window. With windowSize 2, inputs 4, 6, 10 return 4, 5, 8.
            if (float.IsNaN(inputValue) || float.IsInfinity(inputValue))
                throw new ArgumentException("Input value must be a valid number.", nameof(inputValue));

            // 更新总和
            _sum -= _windowBuffer[_currentIndex]; // 移除旧值
            // Subtracting the slot's old value first also works before the buffer fills, since
            // unused slots still hold 0.
            _windowBuffer[_currentIndex] = inputValue; // 插入新值
            _sum += inputValue; // 更新总和

            // 更新窗口索引
            _currentIndex = (_currentIndex + 1) % _windowSize;

            // 动态更新窗口填充数量
            if (_filledCount < _windowSize)
                _filledCount++;

            // 返回平均值
            return _sum / _filledCount;
        }
    }
}
